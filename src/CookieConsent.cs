/*
 * Shows the consent panel on start unless the stored PlayerPrefs flag equals 1 (a missing key
 * reads as 0, so not accepted). Accepting stores 1 and loads the Player scene, so later starts
 * load that scene directly.
 */
using UnityEngine;

public class CookieConsent : MonoBehaviour {
	public bool cookieLawAccept;
	public GameObject cookieLaw;
	public GameObject seeDetails;

	void Start () {
		if(PlayerPrefs.GetInt("cookieLawAccept5")==1){
			cookieLawAccept=true;
		}

		else{
			cookieLawAccept=false;
		}

		if(!cookieLawAccept){
			cookieLaw.SetActive(true);
		}

		else{
			Application.LoadLevel("Player");
		}
	}

	public void AcceptCookies(){
		cookieLawAccept=true;
		PlayerPrefs.SetInt("cookieLawAccept5", 1);
		seeDetails.SetActive(false);
		cookieLaw.SetActive(false);
		Application.LoadLevel("Player");
	}

	public void SeeDetails(){
		seeDetails.SetActive(true);
	}

	public void OpenGooglePage(){
		Application.OpenURL("http://www.google.com/intl/en/policies/privacy/partners/");
	}

	public void QuitGame(){
		Application.Quit();
	}
}

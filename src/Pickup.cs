/*
 * Spins the object about its x-axis and, on every frame the "Player"-tagged object is within 1.5
 * units, sets that player's speed boost to 3.
 */
using UnityEngine;

public class Pickup : MonoBehaviour
{
	private void Start()
	{
		this.Player = GameObject.FindGameObjectWithTag("Player");
		this.playerController = this.Player.GetComponent<PlayerController>();
	}

	private void Update()
	{
		// Scaling by deltaTime gives 180 degrees per second regardless of frame rate.
		base.transform.Rotate(new Vector3(Time.deltaTime * 180f, 0f, 0f));
		if (Vector3.Distance(base.transform.position, this.Player.transform.position) <= 1.5f)
		{
			this.OnPlayerPickUpPickup();
		}
	}

	private void OnPlayerPickUpPickup()
	{
		this.playerController.speedBoost = 3f;
	}

	public GameObject Player;

	public PlayerController playerController;
}

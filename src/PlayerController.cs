/*
 * Drives the player's cart once playerInfo.raceStarted is set. Each Update clears turnAngle, reads
 * touches or tilt into it, handles the look-back, home and finish buttons, counts down speedBoost,
 * eases acceleration toward gallopSpeed and then moves and yaws the transform. OnGUI draws the
 * same buttons in GUI coordinates, which count from the top-left, while Update tests touches,
 * which count from the bottom-left. For example, the home button is GUI rect (10, 10, 64, 64) and
 * touch rect (10, Screen.height - 74, 64, 64). LateUpdate swings the driver's head from the
 * turnAngle that Update left, and OnLevelWasLoaded stops the cart when a scene loads.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{
	private void Update()
	{
		if (this.playerInfo.raceStarted)
		{
			// Each frame Lerp closes deltaTime * 3 of the gap to yaw 180, so the camera eases
			// round and slows as it gets near.
			if (this.IsLookingBack)
			{
				this.mainCamera.transform.localEulerAngles = Vector3.Lerp(this.mainCamera.transform.localEulerAngles, new Vector3(0f, 180f, 0f), Time.deltaTime * 3f);
			}
			else if (!this.IsLookingBack && this.mainCamera.transform.localEulerAngles.y > 0f)
			{
				this.mainCamera.transform.localEulerAngles = Vector3.Lerp(this.mainCamera.transform.localEulerAngles, new Vector3(0f, 0f, 0f), Time.deltaTime * 3f);
			}
			// Both are cleared before the touches are read, so touch steering and look-back last
			// only while a finger is on the button. Tilt sets turnAngle again further down.
			this.turnAngle = 0f;
			this.IsLookingBack = false;
			if (Input.touchCount > 0)
			{
				foreach (Touch touch in Input.touches)
				{
					if (this.playerInfo.playerController == 1)
					{
						// The arrow size depends on the screen height. Above 720 rows the arrows
						// are 256-pixel squares 20 from the bottom corners; otherwise they are
						// 128-pixel squares 10 from the corners. On 1280 by 720 the left arrow
						// covers touch x 10 to 138 and y 10 to 138.
						if (Screen.height > 720)
						{
							if (new Rect(20f, 20f, 256f, 256f).Contains(touch.position))
							{
								// This is a turn in degrees per frame, applied by Rotate below:
								// 0.6 a frame for ten frames turns 6 degrees.
								this.turnAngle = -0.6f;
							}
							else if (new Rect(Screen.width - 276, 20f, 256f, 256f).Contains(touch.position))
							{
								this.turnAngle = 0.6f;
							}
						}
						if (Screen.height <= 720)
						{
							if (new Rect(10f, 10f, 128f, 128f).Contains(touch.position))
							{
								this.turnAngle = -0.6f;
							}
							else if (new Rect(Screen.width - 138, 10f, 128f, 128f).Contains(touch.position))
							{
								this.turnAngle = 0.6f;
							}
						}
					}
					// The look-back button lies 74 pixels down from the top edge (touch y counts
					// from the bottom) and spans x 84 to 148. It matches the icon that OnGUI draws
					// at (84, 10).
					if (new Rect(84f, Screen.height - 74, 64f, 64f).Contains(touch.position))
					{
						this.IsLookingBack = true;
					}
					// The home button mutes the horse and cart, raises the loading screen and asks
					// for the menu scene. The loop still goes on through this frame's other
					// touches.
					if (new Rect(10f, Screen.height - 74, 64f, 64f).Contains(touch.position))
					{
						this.playerInfo.HorseS.GetComponent<AudioSource>().volume = 0f;
						this.playerInfo.CartS.GetComponent<AudioSource>().volume = 0f;
						this.Menus.loadingScreen = true;
						Application.LoadLevel("Main scene");
					}
					// The finish button is a 256 by 64 box, centred across the screen. On 1280 by
					// 720 it spans x 512 to 768 and touch y 246 to 310. It is tested only after
					// playerInfo.raceFinished.
					if (this.playerInfo.raceFinished && new Rect(Screen.width / 2 - 128, Screen.height / 2 - 114, 256f, 64f).Contains(touch.position))
					{
						this.playerInfo.HorseS.GetComponent<AudioSource>().volume = 0f;
						this.playerInfo.CartS.GetComponent<AudioSource>().volume = 0f;
						this.Menus.loadingScreen = true;
						Application.LoadLevel("Main scene");
					}
				}
			}
			// speedBoost counts seconds. While it runs the top speed is 18, and when it reaches
			// zero both gallopSpeed and the current speed snap back to 13.5. A boost of 3
			// therefore lasts three seconds.
			if (this.speedBoost > 0f)
			{
				this.gallopSpeed = 18f;
				this.speedBoost -= Time.deltaTime * 1f;
				if (this.speedBoost <= 0f)
				{
					this.gallopSpeed = 13.5f;
					this.acceleration = 13.5f;
				}
			}
			// Braking runs only while the speed is above gallopSpeed, at twice the rate of
			// speeding up (16 a second). Idle03 is played once the speed falls to zero or below.
			if (this.playerInfo.raceFinished && this.acceleration > this.gallopSpeed)
			{
				this.acceleration -= this.accelerationSpeed * Time.deltaTime * 2f;
				if (this.acceleration <= 0f)
				{
					this.Cart.GetComponent<Animation>().Play("Idle03");
				}
			}
			if (this.playerInfo.raceStarted)
			{
				// The speed rises by accelerationSpeed each second: with 8 it reaches 8 after one
				// second. The last step can overshoot gallopSpeed a little.
				if (this.acceleration < this.gallopSpeed)
				{
					this.acceleration += this.accelerationSpeed * Time.deltaTime;
				}
				// Controller 0 steers by tilt, with a dead zone of 0.15. Outside the dead zone the
				// sideways reading itself is the turn in degrees per frame, so a tilt of 0.5 turns
				// 0.5 a frame. Tilt overwrites anything set by touch above.
				if (this.playerInfo.playerController == 0)
				{
					if (Input.acceleration.x > 0.15f || Input.acceleration.x < -0.15f)
					{
						this.turnAngle = Input.acceleration.x;
					}
					else
					{
						this.turnAngle = 0f;
					}
				}
				// The gallop animation plays in proportion to the top speed: 18 / 13.5 gives about
				// 1.33 times normal speed during a boost.
				this.Cart.GetComponent<Animation>()["Gallop"].speed = 1f * this.gallopSpeed / 13.5f;
				// acceleration is the forward speed in units per second. Translate applies it
				// along the cart's own heading.
				base.transform.Translate(Vector3.forward * this.acceleration * Time.deltaTime);
				// After the finish the cart keeps moving but no longer turns, so it runs straight
				// on while it brakes.
				if (!this.playerInfo.raceFinished)
				{
					base.transform.Rotate(new Vector3(0f, this.turnAngle, 0f));
				}
			}
		}
	}

	/// <summary>
	/// Every scene load stops the cart. The countdown has to bring gallopSpeed up again before the
	/// cart can move.
	/// </summary>
	private void OnLevelWasLoaded(int level)
	{
		this.acceleration = 0f;
		this.gallopSpeed = 0f;
		this.IsLookingBack = false;
	}

	private void OnGUI()
	{
		if (this.playerInfo.raceStarted && !this.playerInfo.raceFinished)
		{
			if (this.speedBoost > 0f)
			{
				GUI.DrawTexture(new Rect(Screen.width / 2 - 170, Screen.height / 2 - 150, 340f, 60f), this.speedl);
				GUI.DrawTexture(new Rect(Screen.width / 2 - 150, Screen.height / 2 - 80, 300f, 5f), this.speedb);
				// The bar's fill width and the marker's x both scale with speedBoost / 3. A full
				// boost of 3 fills all 300 pixels, and the marker slides from centre - 156 toward
				// centre + 136.
				GUI.DrawTexture(new Rect(Screen.width / 2 - 149, Screen.height / 2 - 79, 300f * this.speedBoost / 3f, 3f), this.speedb2);
				GUI.DrawTexture(new Rect(Screen.width / 2 - 156 + 292f * this.speedBoost / 3f, Screen.height / 2 - 110, 32f, 32f), this.speedf);
			}
			GUI.DrawTexture(new Rect(10f, 10f, 64f, 64f), this.home);
			if (!this.IsLookingBack)
			{
				GUI.DrawTexture(new Rect(84f, 10f, 64f, 64f), this.LookBackIcon);
			}
			else
			{
				GUI.DrawTexture(new Rect(84f, 10f, 64f, 64f), this.LookBackPressedIcon);
			}
			if (this.playerInfo.playerController == 1)
			{
				if (Screen.height > 720)
				{
					if (this.turnAngle < -0.01)
					{
						// A negative width mirrors the steer art for the left arrow. The box (276,
						// Screen.height - 276, -256) covers x 20 to 276, matching the touch rect
						// that Update tests. The pressed art shows while turnAngle is below -0.01.
						GUI.DrawTexture(new Rect(276f, Screen.height - 276, -256f, 256f), this.steerp);
					}
					else
					{
						GUI.DrawTexture(new Rect(276f, Screen.height - 276, -256f, 256f), this.steer);
					}
					if (this.turnAngle > 0.01)
					{
						GUI.DrawTexture(new Rect(Screen.width - 276, Screen.height - 276, 256f, 256f), this.steerp);
					}
					else
					{
						GUI.DrawTexture(new Rect(Screen.width - 276, Screen.height - 276, 256f, 256f), this.steer);
					}
				}
				if (Screen.height <= 720)
				{
					if (this.turnAngle < -0.01)
					{
						GUI.DrawTexture(new Rect(138f, Screen.height - 138, -128f, 128f), this.steerp);
					}
					else
					{
						GUI.DrawTexture(new Rect(138f, Screen.height - 138, -128f, 128f), this.steer);
					}
					if (this.turnAngle > 0.01)
					{
						GUI.DrawTexture(new Rect(Screen.width - 138, Screen.height - 138, 128f, 128f), this.steerp);
					}
					else
					{
						GUI.DrawTexture(new Rect(Screen.width - 138, Screen.height - 138, 128f, 128f), this.steer);
					}
				}
			}
		}
	}

	/// <summary>
	/// The head's yaw, theY, moves 120 degrees a second toward +30 or -30 while the turn is past
	/// 0.15 either way, and back toward 0 otherwise. Pitch and roll stay fixed. For example, ten
	/// frames of 0.02 seconds give 10 × 0.02 × 120 = 24 degrees.
	/// </summary>
	private void LateUpdate()
	{
		if (this.turnAngle > 0.15f)
		{
			this.theY += Time.deltaTime * 120f;
			if (this.theY > 30f)
			{
				this.theY = 30f;
			}
			this.head.transform.localEulerAngles = new Vector3(336.2943f, this.theY, 0.3819122f);
			return;
		}
		if (this.turnAngle < -0.15f)
		{
			this.theY -= Time.deltaTime * 120f;
			if (this.theY < -30f)
			{
				this.theY = -30f;
			}
			this.head.transform.localEulerAngles = new Vector3(336.2943f, this.theY, 0.3819122f);
			return;
		}
		// The return to 0 is clamped so that it cannot overshoot and swing the head back and
		// forth.
		if (this.theY < 0f)
		{
			this.theY += Time.deltaTime * 120f;
			if (this.theY > 0f)
			{
				this.theY = 0f;
			}
		}
		else if (this.theY > 0f)
		{
			this.theY -= Time.deltaTime * 120f;
			if (this.theY < 0f)
			{
				this.theY = 0f;
			}
		}
		this.head.transform.localEulerAngles = new Vector3(336.2943f, this.theY, 0.3819122f);
	}

	public Menus Menus;

	public PlayerInfo playerInfo;

	public Transform Cart;

	/// <summary>
	/// The top speed that acceleration is eased toward; a speed boost raises it to 18.
	/// </summary>
	public float gallopSpeed = 13.5f;

	/// <summary>
	/// The cart's current forward speed in units per second, despite its name.
	/// </summary>
	public float acceleration;

	public float accelerationSpeed = 8f;

	public float speedBoost = 0f;

	public float turnSpeed = 160f;

	public Texture speedl;

	public Texture speedb;

	public Texture speedb2;

	public Texture speedf;

	public float turnAngle;

	public Texture LookBackIcon;

	public Texture LookBackPressedIcon;

	public Transform mainCamera;

	public bool IsLookingBack;

	public Transform head;

	/// <summary>
	/// The head's current yaw, kept between -30 and 30.
	/// </summary>
	private float theY;

	public Texture steer;

	public Texture steerp;

	public Texture home;
}

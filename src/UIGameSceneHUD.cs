/*
 * Runs the in-race heads-up display for the player's car and turns screen input into car commands.
 * Awake and Start do the setup. Init runs either at once or when the race starts; it finds the
 * local car, its race data and its controller. After that, UpdateUI and GameCountDown repeat every
 * 0.1 seconds, while Update reads touches and keys each frame. Pause, resume, restart and quit
 * branch on the game mode, with Bluetooth paths for local multiplayer and Photon paths for online
 * play. Time.timeScale is shared state: Awake saves it, pause and slow motion change it, and the
 * saved value is put back afterwards.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using RacingGameKit;

public class UIGameSceneHUD : Photon.MonoBehaviour {

	/// <summary>
	/// Slow motion can be used this many times per race; slowMoCount counts the uses that ran to
	/// their full length.
	/// </summary>
	public const int MAX_SLOWMO_COUNT = 5;
	/// <summary>
	/// Limit for slowMoTimer, which adds up the scaled Time.deltaTime. At a time scale of 0.4, 3
	/// scaled seconds last about 7.5 real seconds.
	/// </summary>
	public const float MAX_SLOWMO_TIME = 3f;
	
	[HideInInspector]
	public bool useSlowMo = false;
	/// <summary>
	/// Goes up only when a slow-motion use runs past MAX_SLOWMO_TIME, so a use cut short by
	/// DeactivateSlowMo elsewhere is not counted.
	/// </summary>
	public int slowMoCount = 0;
	private float slowMoTimer=0;
	
	/// <summary>
	/// Multiplier on the drivetrain speed for the Kmh readout, e.g. 20 × 3.6 = 72.
	/// </summary>
	const float kmFactor = 3.6f;
	/// <summary>
	/// Multiplier for the Mph readout, e.g. 20 × 2.237 = 44.74, which is rounded to 45.
	/// </summary>
	const float miFactor = 2.237f;

	private float originalTimeScale;

	public GameObject raceDisconnectDialog;
	
	public UITable pauseMenuTable;

	/// <summary>
	/// Set by UpdateSpeedUnit and read on every UpdateUI tick to pick kmFactor or miFactor.
	/// </summary>
	private UIGameSceneHUD.Unit speedUnitType;

	public Camera cam;
	public UISlider nitroProgressBar;
	public UILabel standing;
	public UILabel totalRacers;
	public UILabel slowMotionCount;
	public UILabel speed;
	public UILabel speedUnit;
	
	public UILabel laps;
	public UILabel timeSpent;
	public GameObject pauseScreen;
	
	public GameObject three;
	public GameObject two;
	public GameObject one;
	public GameObject go;
	
	public UIPanel blackPatch;
	public UIPanel nosEffectPatch;
	
	public UILabel gameStatusLabel;
	
	public GameObject tiltControlPanel;
	public GameObject touchControlPanel;
	public GameObject joyStickControlPanel;

    public GameObject uiCamera;
	
	private GameObject dialogPanel;
	public DialogManager dialogManager;

	#region RaceManager Data
	/// <summary>
	/// Touch steering flags set by the button handlers below; Update copies them to the controller
	/// only when touch control is on.
	/// </summary>
	private bool steerLeft;
	private bool steerRight;

	[HideInInspector]
	public Race_Manager raceManager;

	[HideInInspector] public Racer_Register racerRegister;
	private Race_Camera raceCamera;

	private Drivetrain driveTrain;
	/// <summary>
	/// Only one of this controller and axisCarController is assigned in Init; the NOS, respawn and
	/// input paths test them in this order.
	/// </summary>
	private NoBtnMobileCarController noBtnCarController;
	private AxisCarController axisCarController;

	private int totalLaps;
	private int totalPlayers;
	private int currentLap;
	#endregion
	public Color32 colorRed; 
	public Color32 colorYellow;
	public Color32 colorGreen;
	public Color32 colorBlue;
	#region Inpit Data

	/// <summary>
	/// Brake flags written by the button handlers or by stationary touches in Update, then pushed
	/// to the controller each frame.
	/// </summary>
	private bool applyBrake = false;
	private bool applyHandBrake = false;
	private bool activateSlowMo=false;
	/// <summary>
	/// The time scale captured in Awake; resume, slow-motion end, restart and quit restore
	/// Time.timeScale to this value.
	/// </summary>
	private float currentTimeScale;
	#endregion

	#region Options Data
	public GameObject optionsScreen;
	#endregion

	Vector2 fp = Vector2.zero; //point of init finger
	Vector2 lp = Vector2.zero; //point of current or last finger
	
 	/// <summary>
 	/// The live options screen made by LoadOptionScreen; ResumeMyGame hides it if it exists.
 	/// </summary>
 	private GameObject optionsScreeninstAsset;

	public GameObject ResumeButton;
	public GameObject RestartButton;
	public GameObject SlowMoButton;

	public GameObject loadingScreen;
	
	private GUIStyle largeFont;

	string message = "no taps";

	public AudioClip slowMoSFX;
	public AudioClip nosSFX;


	/// <summary>
	/// Registers this HUD with GameManager and starts the fade of the black cover. It then runs
	/// Init at once, or defers it to eventOnRaceStart while the state is still below RaceGoingOn.
	/// That check relies on the enum order of EInGameState. Without a GameManager, Init runs
	/// immediately.
	/// </summary>
	void Awake()	
	{
		if(GameManager.instance)
		{
			GameManager.instance.uiGameSceneHUD = this;
		}

		StartCoroutine(BlackPatchFadeOut(blackPatch,0.01f));
		PhotonManager.isLoadingLevel = false;
		// Must be captured before any pause or slow motion changes the scale, because every later
		// restore reads this value.
		currentTimeScale = Time.timeScale;
		
		pauseScreen.SetActive(false);

		EInGameState gameState = EInGameState.None;

		if(GameManager.instance)
			gameState = GameManager.instance.m_eInGameState;

		if(gameState < EInGameState.RaceGoingOn && GameManager.instance)
		{
			GameManager.instance.eventOnRaceStart += new InGameStateChangeHandler(Init);
			
		}else
		{
			Init();	
		}

		nitroProgressBar.value = 100;
		gameStatusLabel.gameObject.SetActive(false);

		// The coroutine shows text only if the state is already RaceGoingOn when it starts;
		// otherwise the message is skipped.
		if(GameManager.instance && GlobalManager.instance.m_eGameMode == EGameMode.SinglePlayer)
			StartCoroutine(ShowGameStatus(6f, "STARTING RACE - " + PreferenceManager.selectedLevel, Color.cyan));
	}
	
	private void Start()	
	{
		AdmobAdManager.instance.ShowBanner();
		nosEffectPatch.gameObject.SetActive(false);
			
		BluetoothManager.Instance._UIGameSceneHUDInstance = this;
		PhotonManager.SharedInstance._UIGameSceneHUD = this;
		
		// Slow motion is offered only in single player.
		if(GlobalManager.instance.m_eGameMode != EGameMode.SinglePlayer)
		{
			SlowMoButton.SetActive(false);
		}
		
		largeFont = new GUIStyle();
		largeFont.fontSize = 32;
		loadingScreen.SetActive (false);
		
		pauseMenuTable.Reposition();
		
		// The non-coroutine overload is used here, so this message stays until something hides it.
		if (GlobalManager.instance.m_eGameMode == EGameMode.OnlineMultiplayer)
		{
			ShowGameStatus(true, "WAITING FOR OTHER PLAYER(S)", Color.yellow);
		}

		LoadDialog();
	}
	
	/// <summary>
	/// Builds the dialog from the Resources prefab as a child of the UI camera and keeps it hidden
	/// until ShowDialogPanel. Layer 5 is Unity's built-in UI layer.
	/// </summary>
	public void LoadDialog()
	{
		dialogPanel = NGUITools.AddChild(uiCamera.gameObject, (GameObject) Resources.Load("UIPrefabs/Dialog"));
		dialogManager = dialogPanel.GetComponent<DialogManager>();
		dialogPanel.layer = 5;
		dialogPanel.SetActive(false);
	}
	
	#region Dialog Methods		
	public void ShowDialogPanel()
	{
		if(dialogPanel)
			dialogPanel.SetActive(true);

		// Online games skip the banner ad when the dialog opens; HideDialogPanel hides the banner
		// in every mode.
		if(GlobalManager.instance.m_eGameMode != EGameMode.OnlineMultiplayer)
		{
			AdAndIAPManager.instance.ShowBannerAd();
		}
	}

	public void HideDialogPanel()
	{
		if(dialogPanel)
			dialogPanel.SetActive(false);

		AdAndIAPManager.instance.HideBannerAd();
	}
	#endregion
	
	/// <summary>
	/// Finds the player's car and caches its race registration, race manager, drivetrain and
	/// controller. It starts the repeating UI updates only when both racerRegister and raceManager
	/// are found. If no car is found, it logs and sends the game back to the garage through
	/// GameManager.
	/// </summary>
	private void Init()
	{
		//Initialization
		GameObject playerData = null;	
	
		try{
			// Online, every car carries the Car tag, so the car is the one whose PhotonView is
			// local. If several match, the last one found wins.
			if(GlobalManager.instance.m_eGameMode == EGameMode.OnlineMultiplayer)
			{
				GameObject[] cars = GameObject.FindGameObjectsWithTag("Car");
				foreach(GameObject o in cars)
				{
					if(o.GetComponent<PhotonView>().isMine)
					{
						playerData = o;
					}
				}
			}else
			{
				playerData = GameObject.FindGameObjectWithTag("Car");
			}
		}catch{
			Debug.LogError("IJS ERROR : Could not find Player Car. Use Car Tag for Player Car");
			GameManager.instance.DisconnectFromPhotonAndGoBackToGarage();
		}
			 
		if(playerData != null)
		{
			this.racerRegister 	    = playerData.GetComponent(typeof(Racer_Register)) as Racer_Register;

			// Online, the register may not have its race manager yet, so it is linked to the scene
			// object named _RaceManager when that exists.
			if(GlobalManager.instance.m_eGameMode == EGameMode.OnlineMultiplayer && racerRegister.RaceManager == null)
			{
				GameObject gmRaceMngr = GameObject.Find("_RaceManager");
				
				if(gmRaceMngr != null)
					racerRegister.RaceManager = gmRaceMngr.GetComponent(typeof(Race_Manager)) as Race_Manager;;
			}
			
			this.raceManager 	    = this.racerRegister.RaceManager;
			this.driveTrain         = playerData.GetComponent(typeof(Drivetrain)) as Drivetrain;
			this.raceCamera         = GameObject.Find("_GameCamera").GetComponent(typeof(Race_Camera)) as Race_Camera;
		
			// The NoBtn controller is used if enabled, with ABS, TCS and ESP switched off;
			// otherwise the Axis controller is fetched.
			if(playerData.GetComponent<NoBtnMobileCarController>().enabled == true)
			{
				noBtnCarController = playerData.GetComponent<NoBtnMobileCarController>();
				noBtnCarController.ABS = false;
				noBtnCarController.TCS = false;
				noBtnCarController.ESP = false;
				
			}else
			{
				axisCarController = playerData.GetComponent<AxisCarController>();
			}
		}else
		{
			Debug.LogError("IJS ERROR : Could not find Player Car. Use Car Tag for Player Car");
			GameManager.instance.DisconnectFromPhotonAndGoBackToGarage();
		}
		//Update
		if(this.raceManager != null && this.racerRegister != null)
		{
			// Both methods run every 0.1 s. GameCountDown cancels itself once the race starts;
			// UpdateUI keeps running.
			this.InvokeRepeating("UpdateUI", 0.1f, 0.1f); 
			this.InvokeRepeating("GameCountDown", 0.1f, 0.1f);

			// Point-to-point races show a fixed 1/1, since UpdateUI rewrites the laps label only
			// for circuits.
			if (this.raceManager.RaceType == RaceTypeEnum.P2P)
			{
				this.laps.text = "1/1";
			}
		}
	
		this.UpdateSpeedUnit();

		// The nitro bar is hidden for cars without NOS; ResumeGame applies the same rule again.
		if(driveTrain && driveTrain.isNOSActivatedInTheCar == false)
		{
			nitroProgressBar.gameObject.SetActive(false);
		}

		TogglControlUI(); 
	}
	
	/// <summary>
	/// Shows the label for timeDelay seconds and then hides it, but only while the race is going
	/// on. In any other state it waits one frame and does nothing.
	/// </summary>
	public IEnumerator ShowGameStatus(float timeDelay,string text,Color32 textColor)	
	{
		
		if(GameManager.instance.m_eInGameState == EInGameState.RaceGoingOn)
		{

			if(gameStatusLabel)
			{
				gameStatusLabel.gameObject.SetActive(true);
				gameStatusLabel.text = text;
				gameStatusLabel.color = textColor;
			}

			yield return new WaitForSeconds(timeDelay);

			if(gameStatusLabel)
			{
				gameStatusLabel.gameObject.SetActive(false);
			}
		}else
		{
			yield return null;
		}

	}
	
	/// <summary>
	/// Sets the label and leaves it shown or hidden until the next call. There is no timer, unlike
	/// the coroutine overload.
	/// </summary>
	public void ShowGameStatus(bool showMsg,string text,Color32 textColor)	
	{
		gameStatusLabel.text = text;
		gameStatusLabel.color = textColor;
		gameStatusLabel.gameObject.SetActive(showMsg);
	}

	
	/// <summary>
	/// Turns on exactly one control panel for the stored scheme. Any other scheme string leaves all
	/// three panels as they were.
	/// </summary>
	public void TogglControlUI()	
	{
		if(PreferenceManager.controlScheme == "Joystick")
		{
			joyStickControlPanel.SetActive(true);
			tiltControlPanel.SetActive(false);
			touchControlPanel.SetActive(false);
				
		}else if(PreferenceManager.controlScheme == "Tilt")
		{
			tiltControlPanel.SetActive(true);
			touchControlPanel.SetActive(false);
			joyStickControlPanel.SetActive(false);
				
		}else if(PreferenceManager.controlScheme == "Touch")
		{
			touchControlPanel.SetActive(true);
			tiltControlPanel.SetActive(false);
			joyStickControlPanel.SetActive(false);
				
		}
	}

	
	/// <summary>
	/// Maps the race manager's countdown value to the 3, 2, 1 and GO images. The checks cascade, so
	/// later ones override earlier ones: e.g. CurrentCount 5 turns on three, then swaps it for two.
	/// Count 1 ends with only go shown.
	/// </summary>
	void GameCountDown()	
	{
		if (raceManager.CurrentCount < 8 && raceManager.CurrentCount >= 0)
		{
			if (raceManager.CurrentCount < 8)
				three.SetActive(true);
			
			if (raceManager.CurrentCount < 6)	{ three.SetActive(false); two.SetActive(true); }
			if (raceManager.CurrentCount < 4)	{ two.SetActive(false);  one.SetActive(true);}
			if (raceManager.CurrentCount < 2)	{ one.SetActive(false);  go.SetActive(true);}
			
		}

		// Once the race starts, GO is hidden and this repeating call removes itself.
		if (raceManager.IsRaceStarted == true)
		{
			go.SetActive(false);
			CancelInvoke("GameCountDown");
		}
	}

	/// <summary>
	/// Any stored value other than "Kmh" gives Mph. The label shows the enum name, "Kmh" or "Mph".
	/// </summary>
	public void UpdateSpeedUnit()	
	{
       if (PreferenceManager.SpeedUnit.Equals("Kmh"))
			speedUnitType = UIGameSceneHUD.Unit.Kmh;
		else
			speedUnitType = UIGameSceneHUD.Unit.Mph;
		
		speedUnit.text = speedUnitType.ToString();
	}
	
	/// <summary>
	/// Refreshes lap, time, standing and speed labels from the race manager and drivetrain on the
	/// 0.1 s repeat started in Init.
	/// </summary>
	public void UpdateUI()	
	{
        totalLaps       = this.raceManager.RaceLaps;
        totalPlayers    = this.raceManager.RacePlayers;

        currentLap      = this.racerRegister.RaceManager.RaceActiveLap;

        // Without the fraction, e.g. 125.4 s gives "02:05".
        timeSpent.text = FormatTime(this.raceManager.TimeTotal,false, 2);

        standing.text = this.racerRegister.RacerStanding.ToString();
        totalRacers.text = "/"+totalPlayers;

        // Abs makes reversing show a positive speed; the value is then scaled by the chosen unit
        // factor and rounded.
        float tempVelocity = Mathf.Abs(this.driveTrain.velo);

        if(speedUnitType == Unit.Kmh)
        {
            speed.text =Mathf.Round(tempVelocity * kmFactor).ToString();
        }else
        {
            speed.text =Mathf.Round(tempVelocity * miFactor).ToString();
        }

		if (raceManager.RaceType == RaceTypeEnum.Circuit)
        {
			laps.text = currentLap + "/" + totalLaps;
        }

	}
	
	#region Input
	/// <summary>
	/// Brake buttons set the flag only under touch control; Update forwards it to the NoBtn
	/// controller.
	/// </summary>
	private void BrakePressed()	
	{
		if(GameManager.instance.isTouchControl == true)
		{
			this.applyBrake = true;
		}
	}
	
	private void BrakeReleased()	
	{
		this.applyBrake = false;
	}	
	
	private void HandBrakePressed()	
	{
		if(GameManager.instance.isTouchControl == true)
		{
			this.applyHandBrake = true;
		}
	}
	
	private void HandBrakeReleased()	
	{
		applyHandBrake = false;
	}
	
	public void LeftPressed()	
	{
		steerLeft = true;
	}
	
	public void RightPressed()	
	{
		steerRight = true;
	}
	
	public void LeftReleased()	
	{
		steerLeft = false;
	}	

	public void RightReleased()	
	{
		steerRight = false;
	}	
	
	/// <summary>
	/// Starts a slow-motion use if the race is running and uses remain, and updates the remaining
	/// count shown. Example: with slowMoCount 1, the label shows 5 − 2 = 3. ActivateSlowMo then
	/// runs from Update while useSlowMo is true.
	/// </summary>
	private void SlowMoPressed()	
	{
		if(!raceManager.IsRaceStarted || raceManager.IsRaceFinished) return;

		if(GameManager.instance.m_eInGameState == EInGameState.RaceGoingOn)
		{
			if(slowMoCount < MAX_SLOWMO_COUNT)
			{
				useSlowMo = true;
				slowMotionCount.text = (MAX_SLOWMO_COUNT - (slowMoCount+1)).ToString();
				SoundManager.instance.ModifyBGMusicPitch(0.4f);
				NGUITools.PlaySound(slowMoSFX, 2f,0.75f);
			}else
			{
				slowMotionCount.text = "0";
				StartCoroutine(ShowGameStatus(2f, "NO SLO-MO LEFT", Color.red));
			}
		}
	}
	
	/// <summary>
	/// Called every frame while useSlowMo is set. It holds the scale at 0.4 and adds the scaled
	/// frame time. When the total passes MAX_SLOWMO_TIME, the use is counted, music pitch is
	/// restored and DeactivateSlowMo resets the timer and time scale.
	/// </summary>
	private void ActivateSlowMo()	
	{
		Time.timeScale = 0.4f;
		slowMoTimer += Time.deltaTime;

		if(slowMoTimer > MAX_SLOWMO_TIME)
		{
				slowMoCount++;
				useSlowMo = false;
				SoundManager.instance.ModifyBGMusicPitch(1f);
				DeactivateSlowMo();
		}
		
	}
	
	private void DeactivateSlowMo()	
	{
		useSlowMo = false;
		slowMoTimer = 0;
		Time.timeScale = currentTimeScale;
	}

	private void ChangePlayerCamera()	
	{
		if(GameManager.instance.m_eInGameState == EInGameState.RaceGoingOn && raceManager.IsRaceStarted)
		{
			raceCamera.camWillChange = true;
		}
	}
	#endregion
	/// <summary>
	/// NOS is applied only mid-race, after the start and before the finish.
	/// </summary>
	private void ApplyNOS()	
	{
			if(GameManager.instance.m_eInGameState == EInGameState.RaceGoingOn && raceManager.IsRaceStarted && !raceManager.IsRaceFinished)
			{
				
				UpdateNOSUI();
			}
	}

		
	/// <summary>
	/// Fires nitro on whichever controller Init chose, if fewer than 5 uses are spent or god mode
	/// is on. It then updates the bar, flashes the NOS overlay and starts the sound. The two
	/// controllers compute the bar differently: NoBtn with nosCount 0 gives 1 − 0.2 × 1 = 0.8,
	/// while Axis with nosCounter 1 gives 0.8.
	/// </summary>
	public void UpdateNOSUI()	
	{
		if(noBtnCarController)
		{
			if(noBtnCarController.nosCount < 5 || Game.isGod)
			{
				
				noBtnCarController.ApplyNitro();
				float nosPercentage = 0.2f * (noBtnCarController.nosCount + 1);
				nitroProgressBar.value = 1 - nosPercentage;
				nosEffectPatch.gameObject.SetActive(true);
				nosEffectPatch.alpha = 1;
				StartCoroutine(BlackPatchFadeOut(nosEffectPatch,0.003f));
				StartCoroutine("PlayNosSound");
			
			}else
			{
				
				StartCoroutine(ShowGameStatus(2f, "NO NOS LEFT",Color.red));
			}
		}else if(axisCarController)
		{
			if(axisCarController.nosCounter < 5 || Game.isGod)
			{
				
				axisCarController.ApplyNitro();
				float nosPercentage = 0.2f * (axisCarController.nosCounter);
				nitroProgressBar.value = 1 - nosPercentage;
				nosEffectPatch.gameObject.SetActive(true);
				nosEffectPatch.alpha = 1;
				StartCoroutine(BlackPatchFadeOut(nosEffectPatch,0.003f));
				StartCoroutine("PlayNosSound");
			
			}else
			{
				
				StartCoroutine(ShowGameStatus(2f, "NO NOS LEFT",Color.red));
			}

		}
	}
	
	/// <summary>
	/// Turns the controller's NOS time into a value passed to the sound call. Example: time 2 gives
	/// 4. Times 0 and 1 give 5; anything else gives 1, which is also the default when neither
	/// controller exists.
	/// </summary>
	float GetNOSDuration()	
	{
		float duration = 1;
		if(noBtnCarController)
		{
			switch(noBtnCarController.GetNosTime())
			{
			case 0 : duration = 5f ; break;
			case 1 : duration = 5f ; break;
			case 2 : duration = 4f ; break;
			case 3 : duration = 3f ; break;
			case 4 : duration = 2f ; break;
			case 5 : duration = 1f ; break;
			default : duration = 1f; break;
				
				
			}
			
		}else if(axisCarController)
		{
			switch(axisCarController.GetNosTime())
			{
			case 0 : duration = 5f ; break;
			case 1 : duration = 5f ; break;
			case 2 : duration = 4f ; break;
			case 3 : duration = 3f ; break;
			case 4 : duration = 2f ; break;
			case 5 : duration = 1f ; break;
			default : duration = 1f; break;
				
				
			}
		}	
		return duration;
	}
	
	/// <summary>
	/// Returns the controller's NOS time as a float, or 0 when there is no controller.
	/// </summary>
	float GetTimeWaitDuration()	
	{
		if(noBtnCarController)
		{
			return noBtnCarController.GetNosTime();
		}else if(axisCarController)
		{
			return axisCarController.GetNosTime();
		}
		return 0f;
	}
	
	IEnumerator PlayNosSound()	
	{
		NGUITools.PlaySound(nosSFX, 0.05f,GetNOSDuration());
		yield return new WaitForSeconds(GetTimeWaitDuration());
	}
	
	/// <summary>
	/// Each frame, this reads touches for swipes and brake zones, pushes the input to the
	/// controller, handles the NOS button and slow motion, and lets Escape toggle pause.
	/// </summary>
	void Update()	
	{
		
		
		// Every touch writes the same fp and lp, so with several fingers the swipe points come
		// from whichever touch was handled last.
		foreach (Touch touch in Input.touches) 
		{
			if (touch.phase == TouchPhase.Began)
			{
				fp = touch.position;
				lp = touch.position;
			}
			
			if (touch.phase == TouchPhase.Moved)
			{
				lp = touch.position;
			}
			
			if (touch.phase == TouchPhase.Ended)
			{
				// Screen y grows upward, so a start more than 80 pixels above the end is a
				// downward swipe, which pauses. An upward swipe of over 80 pixels fires NOS when
				// touch control is off.
				if ((fp.y - lp.y) > 80 && GameManager.instance.m_eInGameState == EInGameState.RaceGoingOn && raceManager.IsRaceStarted == true)
				{
					PauseGame();
					
				}
				
				if(GameManager.instance.isTouchControl == false)
				{
					if (fp.y - lp.y < -80 && GameManager.instance.m_eInGameState == EInGameState.RaceGoingOn)
					{
						ApplyNOS();
					}
				}
			}

			if(GameManager.instance.isTouchControl == false)
			{
				if(GameManager.instance.m_eInGameState == EInGameState.RaceGoingOn)
				{
					if(touch.phase == TouchPhase.Stationary)
					{
						// The side is taken from the stationary touch. Left
						// half gives handbrake, right half brake, and a touch exactly in the
						// middle sets neither.
						if (touch.position.x < (Screen.width / 2))
						{
							applyHandBrake = true;
						}	
							
						if (touch.position.x > (Screen.width / 2))
						{
							applyBrake = true;
						}	
					}else
					{
						// Any touch that is not stationary clears both brakes, so a held touch
						// brakes only while it stays still.
						applyBrake = false;
						applyHandBrake = false;
					}
				}
			}
		}
		
		// Brake flags go to the NoBtn controller every race frame. Steering is copied only under
		// touch control, leaving other schemes to the controller itself.
		if(noBtnCarController != null && GameManager.instance.m_eInGameState == EInGameState.RaceGoingOn)
		{

			noBtnCarController.brakeApplied = applyBrake;
			noBtnCarController.handBrakeApplied = applyHandBrake;
			
			if(GameManager.instance.isTouchControl)
			{
				noBtnCarController.leftPressed = steerLeft;
				noBtnCarController.rightPressed = steerRight;
			}

			
		}
		
		if(Input.GetButtonDown("NOS"))
		{
			ApplyNOS();
		}
		
			if(useSlowMo && GameManager.instance.m_eInGameState == EInGameState.RaceGoingOn)
			{
				ActivateSlowMo();
				
			}
		
		// Escape pauses a started race and resumes from the pause screen; in other states it does
		// nothing.
		if(Input.GetKeyUp(KeyCode.Escape))
		{
			if(GameManager.instance.m_eInGameState == EInGameState.RaceGoingOn && raceManager.IsRaceStarted == true)
			{
				PauseGame();
				
			}else if(GameManager.instance.m_eInGameState == EInGameState.GamePauseScreen)
			{
				ResumeGame();
				
			}else
			{
				return;
			}
		}
		
	}

		
	/// <summary>
	/// When the app is sent to the background, the game pauses, except in local multiplayer.
	/// Online, if the race has not started, it resumes at once and shows the connection error.
	/// Online, coming back to a started race also shows that error.
	/// </summary>
	void OnApplicationPause (bool paused)	
	{

		if(paused)
		{
			if(GlobalManager.instance && GlobalManager.instance.m_eGameMode != EGameMode.LocalMultiPlayer)
				PauseGame();
			
			if(GlobalManager.instance )
    			if(GlobalManager.instance.m_eGameMode == EGameMode.OnlineMultiplayer && raceManager && !raceManager.IsRaceStarted)
				{
						ResumeGame();
						raceManager.InvokeShowErrorInConnectionDialog();
				}
		}
		else
		{
        	if(GlobalManager.instance )
    			if(GlobalManager.instance.m_eGameMode == EGameMode.OnlineMultiplayer && raceManager &&  raceManager.IsRaceStarted)
				{
						raceManager.InvokeShowErrorInConnectionDialog();	
				}
		}
	}

	/// <summary>
	/// Respawns the car on the track during a started race and logs a "Reset Car" analytics event
	/// with the selected car. It does nothing before the start or outside RaceGoingOn.
	/// </summary>
	private void ResetCar()	
	{
		if(raceManager && raceManager.IsRaceStarted == false)
		{
			return;
		}
		
		if(GameManager.instance && GameManager.instance.m_eInGameState == EInGameState.RaceGoingOn)
		{
			#region ADD Flurry Data and LogSDK
			Dictionary<string,string> eventParams = new Dictionary<string, string>();
			eventParams.Add("Selected Car",PreferenceManager.SelectedCar);
			
			if(AdAndIAPManager.instance)
				AdAndIAPManager.instance.LogFlurryEvent("Reset Car",eventParams);
			#endregion
			
			if(noBtnCarController)
				noBtnCarController.RespawnCarOnTrack();
			else
				axisCarController.RespawnCarOnTrack();
		}
	}
	
	/// <summary>
	/// Formats seconds as mm:ss, or mm:ss:ff with ShowFraction. Zero or negative input gives
	/// "00:00:00". TimeSpan.Minutes leaves out whole hours, so 3725 s gives "02:05".
	/// </summary>
	public string FormatTime (float TimeValue, bool ShowFraction, float FractionDecimals)	
	{
        string formattedTime = "00:00:00";

        if (TimeValue > 0)
        {
            TimeSpan time = TimeSpan.FromSeconds(TimeValue);
            float Minutes = time.Minutes;
            float Seconds = time.Seconds;
            // The first two decimals as a whole number: 125.4 gives 12540 % 100 = 40, subject to
            // float rounding.
            float Fraction = (TimeValue * 100) % 100;

            if (ShowFraction)
            {
                if (FractionDecimals == 2)
                {
                    formattedTime = string.Format("{0:00}:{1:00}:{2:00}", Minutes, Seconds, Fraction);
                }
                else
                {
                    formattedTime = string.Format("{0:00}:{1:00}:{2:0}", Minutes, Seconds, Fraction);
                }
            }
            else
            {
                formattedTime = string.Format("{0:00}:{1:00}", Minutes, Seconds);
            }
        }
        return formattedTime;
	}
	
	/// <summary>
	/// A finished race cannot be paused. In local multiplayer, the Bluetooth peer is told to pause
	/// and data sending is stopped before the local pause.
	/// </summary>
	private void PauseGame()	
	{
		if(raceManager && raceManager.IsRaceFinished)
		{
			return;
		}
		if(GlobalManager.instance.m_eGameMode == EGameMode.LocalMultiPlayer)
		{
			
			BluetoothManager.Instance.IsRaceStartted = false;
			BluetoothManager.Instance.HasPlayerPaused = true;
			BluetoothManager.Instance.PauseRace();

			ResumeButton.SetActive(true);
			
			PauseMyGame();
		}else
		{
			PauseMyGame();
		}
		
	}

	/// <summary>
	/// Switches to the pause state and shows the menu, but never over the results screen. Restart
	/// is hidden in both multiplayer modes.
	/// </summary>
	public void PauseMyGame()	
	{
		if(GameManager.instance.m_eInGameState == EInGameState.RaceResultScreen)
		{
			return;
		}else
		{
			if(GlobalManager.instance.m_eGameMode == EGameMode.LocalMultiPlayer)
			{
					RestartButton.SetActive(false);
					
			}else if(GlobalManager.instance.m_eGameMode == EGameMode.OnlineMultiplayer)
			{
					RestartButton.SetActive(false);
			}
			
			GameManager.instance.SetInGameState(EInGameState.GamePauseScreen);
			
			pauseScreen.SetActive(true);

			// Online games keep time running while paused; the other modes freeze it with a scale
			// of 0.
			if(GlobalManager.instance.m_eGameMode != EGameMode.OnlineMultiplayer)
			{
				Time.timeScale = 0;
			}

			if(SoundManager.instance)
			{
				SoundManager.instance.MuteAllMusic();
			}

			pauseMenuTable.Reposition();
			gameStatusLabel.gameObject.SetActive(false);
		}
		
	}
	
	/// <summary>
	/// Shows the nitro bar again unless the car is known to lack NOS. In local multiplayer, it
	/// resumes only if this player was the one who paused. Data sending is switched back on 2
	/// seconds after the peer is told to resume.
	/// </summary>
	private void ResumeGame()	
	{
		nitroProgressBar.gameObject.SetActive(!driveTrain || driveTrain.isNOSActivatedInTheCar);
		//Bluetooth Code
		
		if(GlobalManager.instance.m_eGameMode == EGameMode.LocalMultiPlayer)
		{
			if(BluetoothManager.Instance.HasPlayerPaused)
			{
				  BluetoothManager.Instance.ResumeRace();
				  Invoke("InvokeEnableSendData",2);
				  ResumeMyGame();		
			}	
		}else
		{
			ResumeMyGame();	
		}
		
	}
	
	public void InvokeEnableSendData()	
	{
		BluetoothManager.Instance.IsRaceStartted = true;
	}
		
	/// <summary>
	/// Returns to the race state, restores the saved time scale and music, and hides the pause and
	/// options screens.
	/// </summary>
	public void ResumeMyGame()	
	{
		GameManager.instance.SetInGameState(EInGameState.RaceGoingOn);
		pauseScreen.SetActive(false);
		
		Time.timeScale = currentTimeScale;
		if(SoundManager.instance)
		{
			SoundManager.instance.UnMuteAllMusic();
		}

		if(optionsScreeninstAsset)
		{
			optionsScreeninstAsset.SetActive(false);
		}
	}
	
	
	
	/// <summary>
	/// Only the Bluetooth host or the Photon master client can restart. Online, the restart goes
	/// through PhotonManager instead of RestartMyGame.
	/// </summary>
	private void RetartGame()	
	{
		//Bluetooth Code
		if (GlobalManager.instance.m_eGameMode == EGameMode.LocalMultiPlayer)
		{
			if(BluetoothManager.Instance.IsHost)
			{
				BluetoothManager.Instance.IsRaceStartted = false;
				BluetoothManager.Instance.RestartRace();
				RestartMyGame();
			}
		}else if (GlobalManager.instance.m_eGameMode == EGameMode.SinglePlayer)
		{
			RestartMyGame();
			
		}else if( GlobalManager.instance.m_eGameMode == EGameMode.OnlineMultiplayer)
		{
			if(PhotonManager.SharedInstance.IsMasterClient())
			{
				PhotonManager.SharedInstance.RestartGame();
			}
		}
	}

	
	
	/// <summary>
	/// Shows the loading screen and logs a "Restart Level" event with car, level and chapter. It
	/// then reloads the current scene and adds the HUD scene on top, and puts the time scale back
	/// so the reloaded race is not frozen.
	/// </summary>
	public void RestartMyGame()	
	{
		loadingScreen.SetActive (true);
		
		if(SoundManager.instance)
		{
			SoundManager.instance.UnMuteAllMusic();
		}

		#region ADD Flurry Data and LogSDK
		Dictionary<string,string> eventParams = new Dictionary<string, string>();
		eventParams.Add("Selected Car",PreferenceManager.SelectedCar);
		eventParams.Add("Selected Level",PreferenceManager.selectedLevel.ToString());
		eventParams.Add("Selected Chapter",PreferenceManager.selectedChapter.ToString());
		AdAndIAPManager.instance.LogFlurryEvent("Restart Level",eventParams);
		#endregion

		Application.LoadLevel (Application.loadedLevelName);
        Application.LoadLevelAdditiveAsync("GameSceneHUD");
		
		Time.timeScale = currentTimeScale;
	}
	
	/// <summary>
	/// Enters the options state and creates the options prefab under this HUD's camera. Every
	/// anchor and stretch in it is pointed at that camera and set to run only once.
	/// </summary>
	private void LoadOptionScreen()	
	{
		
		GameManager.instance.SetInGameState(EInGameState.OptionsScreen);
		
		
		optionsScreen  = (GameObject) Resources.Load("UIPrefabs/OptionsScreen");
		optionsScreeninstAsset = NGUITools.AddChild(cam.gameObject, optionsScreen);
		
		
		UIAnchor[] anchors = optionsScreeninstAsset.GetComponentsInChildren<UIAnchor>();
		for(int i =0;i< anchors.Length;i++)
		{
			anchors[i].uiCamera = cam.GetComponent<Camera>();
			anchors[i].runOnlyOnce = true;
		}
		UIStretch[] stretchObjs = optionsScreeninstAsset.GetComponentsInChildren<UIStretch>();
		for(int i =0;i< stretchObjs.Length;i++)
		{
			stretchObjs[i].uiCamera = cam.GetComponent<Camera>();
			stretchObjs[i].runOnlyOnce = true;
		}
		
	}
	
	/// <summary>
	/// Local multiplayer stops the Bluetooth race and marks the connection lost before leaving.
	/// Online only flags and starts the Photon disconnect; it does not call QuitMyGame here.
	/// </summary>
	public void QuitGame()	
	{
		if(GlobalManager.instance.m_eGameMode == EGameMode.LocalMultiPlayer)
		{
			//Bluetooth Code
			BluetoothManager.Instance.StopRace();
			
			BluetoothManager.Instance.m_IsConnectionLost = true;
			QuitMyGame();
			
		}else if(GlobalManager.instance.m_eGameMode == EGameMode.OnlineMultiplayer)
		{
			Time.timeScale = currentTimeScale;
			PhotonManager.SharedInstance.m_DisConnectedFromPhoton = true;
			PhotonManager.SharedInstance.DisconnectFromPhoton();
		}else
		{
			QuitMyGame();
		}
	}
	
	/// <summary>
	/// Restores the time scale and music, clears UIManager.instance and logs a "Quit Game" event.
	/// It then sets the global InGame state and loads LoadingScene.
	/// </summary>
	public void QuitMyGame()	
	{
		loadingScreen.SetActive (true);
		Time.timeScale = currentTimeScale;
		UIManager.instance = null;
		#region ADD Flurry Data and LogSDK
		Dictionary<string,string> eventParams = new Dictionary<string, string>();
		eventParams.Add("Selected Car",PreferenceManager.SelectedCar);
		eventParams.Add("Selected Level",PreferenceManager.selectedLevel.ToString());
		eventParams.Add("Selected Chapter",PreferenceManager.selectedChapter.ToString());
		AdAndIAPManager.instance.LogFlurryEvent("Quit Game",eventParams);
		#endregion
		
		if(SoundManager.instance)
		{
			SoundManager.instance.UnMuteAllMusic();
		}
		
	    GlobalManager.instance.SetGameState(EGameState.InGame);
		Application.LoadLevel ("LoadingScene");
	}




	
	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)	
	{
	}
	
	/// <summary>
	/// Raises alpha from 0 by speed each frame. It stops when alpha reads exactly 1 after a step,
	/// or when the loop test sees it above 1.
	/// </summary>
	public IEnumerator BlackPatchFadeIn(UIPanel panel,float speed)	
	{
		panel.alpha = 0;
		panel.gameObject.SetActive(true);
		
		while(panel.alpha <=1f)
		{
			panel.alpha += speed;
			yield return null;
			if(panel.alpha == 1f)
			{
				yield break;	
			}
		}
		
	}
	
	/// <summary>
	/// Lowers alpha from 1 by speed each frame and hides the panel only on a frame where alpha
	/// reads exactly 0. Awake uses 0.01 for the black cover; NOS uses 0.003 for its overlay.
	/// </summary>
	public IEnumerator BlackPatchFadeOut(UIPanel panel,float speed)	
	{
		panel.alpha = 1;
		while(panel.alpha >= 0f)
		{
			panel.alpha -= speed;
			yield return null;
			if(panel.alpha == 0)
			{
				panel.gameObject.SetActive(false);
				yield break;	
			}
		}
	}
	/// <summary>
	/// Closes the disconnect dialog and drops the Photon connection.
	/// </summary>
	public void RaceDisconnected()	
	{
		raceDisconnectDialog.SetActive(false);
		PhotonManager.SharedInstance.DisconnectFromPhoton();
	}
	
	/// <summary>
	/// Speed units chosen by UpdateSpeedUnit; the enum names are shown directly as the unit label.
	/// </summary>
	[HideInInspector]
	public enum Unit
	{
		Kmh = 0,
		Mph = 1
	} 
}

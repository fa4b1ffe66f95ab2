using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;		//	This is required to access UI components.
using UnityEngine.SceneManagement;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// This is the main class that is used to control a level. 
/// Handlers for controlling level UI, Game logic and audio is present in this class along with codes
/// for initialising level specific parameters and methods. Some methods related to changing game settings
/// are also present.
/// </summary>
public class LevelManager : MonoBehaviour 
{

	//	This is public GameObject to access the left joypad.
	public GameObject joyStick;

	//	This is public GameObject to access the right joypad.
	public GameObject joyStick2;

	//	This is the public GameObject of the IronSightButton for accessing its components and adjusting its UI.
	public GameObject IronSightButton;

	//	This is the public GameObject of the FireButton for accessing its components and adjusting its UI.
	public GameObject FireButton;

	//	This is the public GameObject of the PauseMenu holder for accessing its components and adjusting its UI.
	public GameObject pauseMenu;

	//	This is the public GameObject of the JumpButton for accessing its components and adjusting its UI.
	public GameObject JumpButton;

	//	This is the public GameObject of the RunButton for accessing its components and adjusting its UI.
	public GameObject RunButton;

	public GameObject finishScreen;

	//	This will store the different touches on the touch pad.
	private Touch[] touch;

	//	This are public integers used for storing the current player details such as score etc.
	public int PlayerLevel;
	public int SP;
	public int Stars;
	private string UnlockedLevel;
	public Image Star1;
	public Image Star2;
	public Image Start3;
	public PlayerController playerController;
	public int tempScore;
	private RectTransform finishScreenRect;
	private int XP;
	private bool LevelIncrement = true;
	private bool starIncrement = true;
	private int tempStars;

	//	The below are public and protected integers and floats for maintaining 
	//	certain game variables.
	public int Shots;
	public int Kills;
	private float timer;
	private float timerSec;
	public Text timerText;

	//	The below are private and protected class instances for various component logic.
	private AudioSource music;
	public AudioClip[] musicClip;
	private float musicVolume;
	private float initVolume;
	private int presentClip;
	public Text songName;
	public Image seek;
	private int levelKillsCheck;
	private int levelStars;
	private int unlockedGunsNo;
	private int WeaponUpgrade;
	public int headShots;

	//	This is the killCounter UI element instance.
	public GameObject killCounter;
	public GameObject killCElement;

	//	The below are UI instances for the pause menu options UI.
	//	Delcared here to avoid repititve search calls.
	public Dropdown resolutionList;
	private int startResWid;
	private int startResHig;
	private Toggle AA;
	private Slider sensitivitySlider;
	private Slider musicSlider;
	private Slider soundSlider;
	private Slider qualitySlider;
	private Slider aimingSensitivity;

	private 	AudioSource starImpactHit;

	private	int			InitPlayerLevel;
	public	static int	PlayerLevelUp;
	
	Button restartButton;
	Button nextButton;

	int initialShots;

	//	This is the list of resolution supported on the device.
	private List<Dropdown.OptionData> resList = new List<Dropdown.OptionData>();

	public int minimumHealth = 100;

	Color32 UIRunButtonCol;

	public static bool		autoSprint;
	Toggle					autoSprintToggle;
	Color disabledColor = new Color32(0, 0, 0, 0);
	Color enabledColor = new Color32(255, 255, 255, 255);

	private GameObject		panelFinishDetails;
	private bool			showFinishDetails;

	private bool timerIncriment = true;


	/// <summary>
	/// This holds the value of whether the game is paused or not
	/// </summary>
	/// <value><c>true</c> if game is paused; otherwise,
	/// <c>false</c>.</value>
	public bool		pause
	{
		get; set;
	}

	/// <summary>
	/// Gets a value indicating whether this <see cref="LevelManager"/> is finished.
	/// The player has finished the current level when this is true
	/// </summary>
	/// <value><c>true</c> if finished; otherwise, <c>false</c>.</value>
	public bool		finished
	{
		get; set;
	}

	/// <summary>
	/// This holds the point earned by the player in a particular level
	/// </summary>
	/// <value>The score.</value>
	public int		Score
	{
		get; set;
	}



	// Use this for initialization
	void Start () 
	{
		//	The Player PlayerPref set for the weapon last choice.
		unlockedGunsNo = PlayerPrefs.GetInt("PresentWeapon", 2);
		WeaponUpgrade = PlayerPrefs.GetInt("Weapon" + unlockedGunsNo.ToString(), 1);

		levelStars = 0;

		initVolume = 0;

		//	The below is a hack to loop the audio files.
		presentClip = PlayerPrefs.GetInt("PresentClip", 0);

		//	The below reads the stored music volume.
		musicVolume = PlayerPrefs.GetFloat("Music", 0.4f);

		if(PlayerPrefs.GetInt("AutoSprint", 0) == 1)
		{
			autoSprint = true;
		}
		else {
			autoSprint = false;
		}

		UIRunButtonCol = RunButton.GetComponent<Image>().color;

		//	The below gets the AudioSource used for the music.
		music = GetComponent<AudioSource>();


		Shots = PlayerPrefs.GetInt("Shots", 0);
		initialShots = Shots;
		Kills = PlayerPrefs.GetInt("Kills", 0);

		AudioListener.pause = false;
		XP = PlayerPrefs.GetInt("XP", 0);

		Time.timeScale = 1;

		levelKillsCheck = Kills;

		showFinishDetails = false;

		// onOptionsEnabled starts true, so the options panel (child 6) begins hidden.
		// ToggleOptions flips it from there.
		if(!onOptionsEnabled)
		{
			pauseMenu.transform.GetChild(6).gameObject.SetActive(true);
		}
		else
			pauseMenu.transform.GetChild(6).gameObject.SetActive(false);

		pauseMenu.transform.GetChild(0).GetChild(6).GetComponent <Button>().onClick.AddListener(()=>
			{
					ToggleOptions();
			});

		Camera.main.renderingPath = RenderingPath.Forward;

		Star1.gameObject.SetActive(false);
		Star2.gameObject.SetActive(false);
		Start3.gameObject.SetActive(false);

		//	The below will ensure that the pause meny and finished screens are not present initially.
		Score = PlayerPrefs.GetInt("Score", 0);
		tempScore = Score;
		SP = PlayerPrefs.GetInt("SP", 0);


		PlayerLevel = PlayerPrefs.GetInt("PlayerLevel", 1);
		InitPlayerLevel = PlayerLevel;
		Stars = PlayerPrefs.GetInt("Stars", 0);
		tempStars = Stars;


		finished = false;
		finishScreen.SetActive(false);
		finishScreenRect = finishScreen.GetComponent<RectTransform>();

		// The below is to avoid the code to search for the UI components from scripting.
		// This will result in much performance gain over the long run.

		pause = false;
		pauseMenu.SetActive(false);

		//	The below block of code is to access all the required UIs for options in the pause menu.
		resolutionList = pauseMenu.transform.GetChild(6).GetChild(6).GetChild(0).GetComponent<Dropdown>();

		//	The below block of code is to get the proper resolution list from the device.
		if(SystemInfo.deviceType == DeviceType.Desktop)
		{
			// On desktop the dropdown lists every resolution the screen reports, and the index
			// selected matches Screen.resolutions. ResolutionChanged relies on that same index.
			resList.Clear();

			Resolution [] resolution = Screen.resolutions;

			foreach (var res in resolution)
			{
				Dropdown.OptionData data = new Dropdown.OptionData();
				data.text = res.width + "x" + res.height;
				resList.Add(data);
			}

			resolutionList.options = resList;

			for (int i=0; i<resolution.Length; i++) {
				if(Screen.currentResolution.height == resolution[i].height)
				{
					if(Screen.currentResolution.width == resolution[i].width)
					{
						resolutionList.value = i;
					}
				}
			}
		}
		else
		{
			//	Below is the codes for setting resolution from the stored screen size.
			if(PlayerPrefs.HasKey("ScreenWidth"))
			{
				// The first size seen is stored, so later reduced resolutions are always derived
				// from the original screen size rather than an already scaled one.
				startResWid = PlayerPrefs.GetInt("ScreenWidth");
			}
			else
			{
				startResWid = Screen.width;
				PlayerPrefs.SetInt("ScreenWidth", startResWid);
			}

			if(PlayerPrefs.HasKey("ScreenHeight"))
			{
				startResHig = PlayerPrefs.GetInt("ScreenHeight");
			}
			else
			{
				startResHig = Screen.height;
				PlayerPrefs.SetInt("ScreenHeight", startResHig);
			}

			if(PlayerPrefs.HasKey("PresentResolution" ))
			{
				// On handheld devices the dropdown index is a scale step rather than a listed
				// mode: 0 is full size, 1 is half, and anything else is a quarter. A 1080x2340
				// start size at index 2 gives 270x585.
				resolutionList.value = PlayerPrefs.GetInt("PresentResolution");

				if(resolutionList.value == 0)
				{
					Screen.SetResolution(startResWid, startResHig, true);
				}
				else if(resolutionList.value == 1)
				{
					Screen.SetResolution(startResWid/2, startResHig/2, true);
				}
				else
				{
					Screen.SetResolution(startResWid/4, startResHig/4, true);
				}
			}
			else
			{
				PlayerPrefs.SetInt("PresentResolution", 0);
			}
		}

		AA = pauseMenu.transform.GetChild(6).GetChild(5).GetChild(0).GetComponent<Toggle>();
		if(SystemInfo.deviceType == DeviceType.Handheld)
		{
			if(PlayerPrefs.HasKey("AntiAliasing") )
			{
				if(PlayerPrefs.GetInt("AntiAliasing") == 1)
				{
					AA.isOn = true;
				}
				else
				{
					AA.isOn = false;
				}

			}
			else if(SystemInfo.systemMemorySize > 1000)
			{
				if(PlayerPrefs.GetInt("AntiAliasing", 1) == 1)
				{
					AA.isOn = true;
				}
				else
				{
					AA.isOn = false;
				}
			}
			else
			{
				if(PlayerPrefs.GetInt("AntiAliasing", 0) == 1)
				{
					AA.isOn = true;
				}
				else
				{
					AA.isOn = false;
				}
			}
		}
		else
		{
			if(PlayerPrefs.HasKey("AntiAliasing") )
			{
				if(PlayerPrefs.GetInt("AntiAliasing") == 1)
				{
					AA.isOn = true;
				}
				else
				{
					AA.isOn = false;
				}

			}
			else
			{
				AA.isOn = true;
				PlayerPrefs.SetInt("AntiAliasing", 1);
			}
		}

		sensitivitySlider = pauseMenu.transform.GetChild(6).GetChild(1).GetChild(0).GetComponent<Slider>();
		// The saved sensitivity is twice the slider value. SensitivityValueChanged multiplies by 2
		// again when saving.
		sensitivitySlider.value = PlayerPrefs.GetFloat("Sensitivity", 1f) / 2.0f;  
		sensitivitySlider.onValueChanged.AddListener((float f)=>
			{
				SensitivityValueChanged();
			});

		aimingSensitivity = pauseMenu.transform.GetChild(6).GetChild(9).GetChild(0).GetComponent<Slider>();
		aimingSensitivity.value = PlayerPrefs.GetFloat("AimingSensitivity", 0.5f);  
		aimingSensitivity.onValueChanged.AddListener((float f)=>
			{
				AimingSensitivityValueChanged();
			});

		musicSlider = pauseMenu.transform.GetChild(6).GetChild(3).GetChild(0).GetComponent<Slider>();
		musicSlider.value = PlayerPrefs.GetFloat("Music", 0.4f);
		musicSlider.onValueChanged.AddListener((float f)=>
			{
				MusicVolumeChanged();
			});

		soundSlider = pauseMenu.transform.GetChild(6).GetChild(4).GetChild(0).GetComponent<Slider>();
		// The saved volume is the slider value divided by 50, so a saved 1 shows as 50 on the
		// slider. The listener volume is given the saved value.
		soundSlider.value = PlayerPrefs.GetFloat("Volume", 1f) * 50;
		AudioListener.volume = soundSlider.value/50f;
		soundSlider.onValueChanged.AddListener((float f)=>
			{
				SoundVolumeChanged();
			});

		qualitySlider = pauseMenu.transform.GetChild(6).GetChild(2).GetChild(0).GetComponent<Slider>();
		qualitySlider.value = PlayerPrefs.GetInt("Quality", 2);
		QualitySettings.SetQualityLevel((int)qualitySlider.value, true);
		qualitySlider.onValueChanged.AddListener((float f)=>
			{
				OnQualityChanged();
			});

		autoSprintToggle = pauseMenu.transform.GetChild(6).GetChild(7).GetChild(0).GetComponent <Toggle>();
		autoSprintToggle.isOn = autoSprint;
		autoSprintToggle.onValueChanged.AddListener((bool a)=>
			{
				AutoSprintSet();
			});
		// Set after the listener is added, so on desktop this change can invoke AutoSprintSet.
		if (SystemInfo.deviceType == DeviceType.Desktop)
		{
			autoSprintToggle.isOn = false;
			autoSprintToggle.interactable = false;
		}

		{
			restartButton = finishScreen.transform.GetChild(11).GetComponent<Button>();
			restartButton.onClick.AddListener(() => 
				{
					Restart();
				});


			nextButton = finishScreen.transform.GetChild(12).GetComponent<Button>();
			nextButton.onClick.AddListener(() => 
				{
					Next();
				});

			panelFinishDetails = finishScreen.transform.GetChild(8).gameObject;
			panelFinishDetails.SetActive(false);
		}

		if(PlayerPrefs.GetInt("AntiAliasing", 1) == 1)
		{
			Camera.main.transform.GetComponent<Antialiasing>().enabled = true;
		}
		else
		{
			Camera.main.transform.GetComponent<Antialiasing>().enabled = false;
		}

		if(PlayerPrefs.GetInt("Cartoon", 1) == 1)
		{
			Camera.main.transform.GetComponent<EdgeDetection>().enabled = true;
		}
		else
		{
			Camera.main.transform.GetComponent<EdgeDetection>().enabled = false;
		}

		if(SystemInfo.deviceType == DeviceType.Desktop)
		{
			joyStick2.SetActive(false);
			joyStick.SetActive(false);
			IronSightButton.SetActive(false);
			FireButton.SetActive(false);
			JumpButton.SetActive(false);
			RunButton.SetActive(false);
		}
		else
		{
			// Colour correction is turned off on every non-desktop device.
			Camera.main.transform.GetComponent<ColorCorrectionCurves>().enabled = false;
			joyStick2.SetActive(true);
			joyStick.SetActive(true);
			IronSightButton.SetActive(true);
			FireButton.SetActive(true);
			JumpButton.SetActive(true);
			RunButton.SetActive(true);
		}

		//	Only the 1st 3 levels to have the innovative objectives.
		if(SceneManager.GetActiveScene().name == "Game1")
		{
			pauseMenu.transform.GetChild(3).GetChild(0).GetComponent<Text>().text = "Perform 3 kills";
			pauseMenu.transform.GetChild(4).GetChild(0).GetComponent<Text>().text = "Play with weapon having WP2 or above";
			pauseMenu.transform.GetChild(5).GetChild(0).GetComponent<Text>().text = "Play without getting hit";
		}
		else if(SceneManager.GetActiveScene().name == "Game2")
		{
			pauseMenu.transform.GetChild(3).GetChild(0).GetComponent<Text>().text = "Perform 6 kills";
			pauseMenu.transform.GetChild(4).GetChild(0).GetComponent<Text>().text = "Play with weapon having WP3 or above";
			pauseMenu.transform.GetChild(5).GetChild(0).GetComponent<Text>().text = "Complete test in 2:00 Minutes";
		}
		else if(SceneManager.GetActiveScene().name == "Game3")
		{
			pauseMenu.transform.GetChild(3).GetChild(0).GetComponent<Text>().text = "Perform a head shot";
			pauseMenu.transform.GetChild(4).GetChild(0).GetComponent<Text>().text = "Complete test in 1:40 Minutes";
			pauseMenu.transform.GetChild(5).GetChild(0).GetComponent<Text>().text = "Play without getting health below 60";
		}
		else
		{
			pauseMenu.transform.GetChild(3).GetChild(0).GetComponent<Text>().text = "No objectives found";
			pauseMenu.transform.GetChild(4).GetChild(0).GetComponent<Text>().text = "No objectives found";
			pauseMenu.transform.GetChild(5).GetChild(0).GetComponent<Text>().text = "No objectives found";
		}

		{
			//	The below code will copy paste the objectives on pause menu to the finish screes objects
			finishScreen.transform.GetChild(8).GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().text = pauseMenu.transform.GetChild(3).GetChild(0).GetComponent<Text>().text;
			finishScreen.transform.GetChild(8).GetChild(0).GetChild(1).GetChild(0).GetComponent<Text>().text = pauseMenu.transform.GetChild(4).GetChild(0).GetComponent<Text>().text;
			finishScreen.transform.GetChild(8).GetChild(0).GetChild(2).GetChild(0).GetComponent<Text>().text = pauseMenu.transform.GetChild(5).GetChild(0).GetComponent<Text>().text;

			//	The below code will hide the star images on the objectives completed so far on the finish screens.
			finishScreen.transform.GetChild(8).GetChild(0).GetChild(0).GetChild(3).GetChild(0).GetComponent<Image>().enabled = false;
			finishScreen.transform.GetChild(8).GetChild(0).GetChild(1).GetChild(3).GetChild(0).GetComponent<Image>().enabled = false;
			finishScreen.transform.GetChild(8).GetChild(0).GetChild(2).GetChild(3).GetChild(0).GetComponent<Image>().enabled = false;
		}

		// Added at runtime and played by the StarHit methods. A higher pitch is applied to the
		// loaded clip.
		starImpactHit = gameObject.AddComponent<AudioSource>();
		starImpactHit.playOnAwake = false;
		starImpactHit.clip = Resources.Load("HitStarSound") as AudioClip;
		starImpactHit.pitch = 1.5f;
	}

	void CheckStars()
	{
		if(finished == true)
		{
			string l = SceneManager.GetActiveScene().name;
			char[] c = l.ToCharArray();
			int num = 1, n=0;
			// Parses the digits after the first four characters of the scene name as the level
			// number, e.g. "Game12" gives 2 + 1*10 = 12. A name of four characters or fewer gives
			// 0.
			for(int i = c.Length; i > 4; i--)
			{
				n += (c[i-1] - '0') * num;
				num *= 10;
			}


			if(SceneManager.GetActiveScene().name == "Game1")
			{
				if(Kills - levelKillsCheck>=3)
				{
					// levelStars is a bit mask: 1, 2 and 4 mark the first, second and third
					// objective, matching the order of the objective texts set in Start.
					levelStars = levelStars | 1;
				}
				// Gun numbers above the given threshold count as meeting the weapon objective
				// whatever their upgrade level.
				if(WeaponUpgrade > 1 || unlockedGunsNo > 3)
				{
					levelStars = levelStars | 2;
				}
				// minimumHealth starts at 100, so this objective holds only if nothing lowered it
				// during the level.
				if(minimumHealth >= 100)
				{
					levelStars = levelStars | 4;
				}
			}
			else if(SceneManager.GetActiveScene().name == "Game2")
			{
				if(Kills - levelKillsCheck>=6)
				{
					levelStars = levelStars | 1;
				}
				if(WeaponUpgrade > 2 || unlockedGunsNo > 4)
				{
					levelStars =  levelStars | 2;
				}
				if(timer<120f)
				{
					levelStars =  levelStars | 4;
				}
			}
			else if(SceneManager.GetActiveScene().name == "Game3")
			{
				if(headShots >= 1)
				{
					levelStars = levelStars | 1;
				}
				if(timer<100f)
				{
					levelStars = levelStars | 2;
				}
				if(minimumHealth>60)
				{
					levelStars = levelStars | 4;
				}
			}
		}
	}
	// Update is called once per frame
	void Update ()
	{
		// Runs every frame, but only sets bits while finished is true; OR-ing the same bits again
		// leaves the mask unchanged.
		CheckStars();

		//	These lines of code are for music control.
		initVolume += Time.deltaTime / 50f;

		if(presentClip < musicClip.Length - 1)
		{
			// Stores the clip after the current one, wrapping to 0 after the last, so the next
			// scene load starts on the following track. With 4 clips, a current clip of 3 stores
			// 0.
			PlayerPrefs.SetInt("PresentClip", presentClip + 1);
		}
		else
		{
			PlayerPrefs.SetInt("PresentClip", 0);
		}
		MusicController();

		//	This is to set the the timespan since beginning of the level.
		if (!finished)
		{
			if(SystemInfo.deviceType == DeviceType.Handheld)
			{
				timer += Time.deltaTime;
			}
			else
				timer += Time.deltaTime;

			// timerSec holds only the seconds part of the display and resets after passing 60,
			// while timer keeps the full elapsed time used for scoring. The reset is applied to
			// the first value above 60, so the shown seconds can briefly read 60.
			timerSec += Time.deltaTime;
			if(timerSec > 60)
			{
				timerSec = 0;
			}
		}

		// Minutes come from the full timer and seconds from timerSec, e.g. a timer of 125 shows
		// "2:5" with no zero padding.
		timerText.text = ((int)timer/60).ToString() + ":" + ((int)(timerSec)).ToString() ;

		//	The below code is for activating the pause function.
		if (Input.GetButtonUp("Cancel"))
		{
			Pause();
		}


		//	The below block of codes will take care of all cases when pausing 
		//	or level ends is called.

		CheckFinished();

		if(autoSprint)
		{
			RunButton.GetComponent<Image>().color = disabledColor;
			RunButton.transform.GetChild(0).GetComponent<Image>().color = disabledColor;
		}
		else
		{
			RunButton.GetComponent<Image>().color = UIRunButtonCol;
			RunButton.transform.GetChild(0).GetComponent<Image>().color = enabledColor;
		}
	}

	void OnApplicationPause(bool onPause)
	{
		if(onPause)
			Pause();
	}

	public void CreateKillCount(int imgNum, int maxScore)
	{
		GameObject tempKC = Instantiate(killCElement, killCounter.transform, false);
		tempKC.transform.SetAsFirstSibling();

		tempKC.transform.GetChild(1).GetChild(imgNum).gameObject.SetActive(true);
		tempKC.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "+" + maxScore.ToString();

		// New entries are inserted first, so the seventh child is the oldest, and the list keeps
		// at most six entries.
		if(killCounter.transform.childCount > 6)
			Destroy(killCounter.transform.GetChild(6).gameObject);
	}

	bool onOptionsEnabled = true;

	/// <summary>
	/// Create the calculates and loads the music on update frame.
	/// The AudioClip fucntions are called and configured in this method.
	/// </summary>
	void MusicController()
	{

		//	This is to set the volume of the music clip as of the seek function.
		if(initVolume < musicVolume)
		{
			music.volume = initVolume;
		}
		else
		{
			music.volume = musicVolume;
		}


		//	This is for the player to hear an alternate music track
		if(!music.isPlaying)
		{
			// A new clip starts whenever nothing is playing, so stopping the music in NextSong or
			// PreviousSong is enough to switch tracks.
			music.clip = musicClip[presentClip];
			music.Play();
		}

		seek.fillAmount = music.time/music.clip.length;

		string[] songNam = musicClip[presentClip].name.Split(new char[]{'-'});
		// Clip names must contain a '-'. The text after the first one is shown as the song title.
		songName.text = songNam[1];

	}

	/// <summary>
	/// The below two method is to handle the next and prev Song in the UI when the player presses the
	/// Next button or Prev button in the pause menu.
	/// </summary>
	public void NextSong()
	{
		if(presentClip < musicClip.Length - 1)
		{
			presentClip += 1;
		}
		else
		{
			presentClip = 0;
		}

		music.Stop();

	}

	public void PreviousSong()
	{
		if(presentClip > 0)
		{
			presentClip -= 1;
		}
		else
		{
			presentClip = musicClip.Length-1;
		}

		music.Stop();
	}

	/// <summary>
	/// This method check whether the level has been finished by the player or not
	/// </summary>
	public void CheckFinished()
	{
		if(finished == true)
		{
			// Stopping time also freezes the level timer and anything driven by Time.deltaTime.
			Time.timeScale = 0;
		
		
			// Time bonus applied once per finish: 300 minus the elapsed seconds, e.g. 95.6 s adds
			// 204. At 300 s or more, 50 is taken off, but only when the score is above 50.
			if(timerIncriment == true)
			{
				if(timer<300f)
				{
					Score += ((int)(300f - timer));
				}
				else if(Score>50)
				{
					Score-= 50;
				}
				timerIncriment = false;
			}

			finishScreen.SetActive(true);

			// Called every frame while finished, so each call moves the pivot 20% closer to (0.5,
			// 1), easing the finish screen into place.
			finishScreenRect.pivot = Vector2.Lerp(finishScreenRect.pivot, new Vector2(0.5f,1f), 0.2f);
		
			Cursor.visible = true;
			Cursor.lockState = CursorLockMode.None;

			// The level counts as passed only when the player still has health above zero.
			// Otherwise nothing but the shot and kill totals is saved.
			if(playerController.Health > 0)
			{
				finishScreen.transform.GetChild(0).GetComponent<Text>().text = "Passed";
				finishScreen.transform.GetChild(1).GetChild(0).GetComponent<Text>().text = (Score - tempScore).ToString();

			
				PlayerPrefs.SetInt("Score", Score);

				// The first pass of any level raises an unlocked level of 1 to 2, before the
				// level-number check below.
				if(PlayerPrefs.GetInt("UnlockedLevel", 1) == 1)
				{
					PlayerPrefs.SetInt("UnlockedLevel", 2);

				}

				// Guarded by starIncrement so that stars are added to the running total only once,
				// even though this runs every frame.
				if(starIncrement == true)
				{
					if((levelStars&1) != 0)
					{
						Star1.gameObject.SetActive(true);
						Stars += 1;
						finishScreen.transform.GetChild(8).GetChild(0).GetChild(0).GetChild(3).GetChild(0).GetComponent<Image>().enabled = true;
					}

					if((levelStars&2)!= 0)
					{
						Star2.gameObject.SetActive(true);
						Stars += 1;
						finishScreen.transform.GetChild(8).GetChild(0).GetChild(1).GetChild(3).GetChild(0).GetComponent<Image>().enabled = true;
					}
					if((levelStars&4) != 0)
					{
						Start3.gameObject.SetActive(true);
						Stars += 1;
						finishScreen.transform.GetChild(8).GetChild(0).GetChild(2).GetChild(3).GetChild(0).GetComponent<Image>().enabled = true;
					}

					PlayerPrefs.SetInt("Stars", Stars);

					string l = SceneManager.GetActiveScene().name;
					char[] c = l.ToCharArray();
					int num = 1, n=0;
					for(int i = c.Length; i > 4; i--)
					{
						n += (c[i-1] - '0') * num;
						num *= 10;
					}

					// Unlocks the next level only when this level is the highest unlocked one, so
					// replaying earlier levels never moves the unlock backwards.
					if(PlayerPrefs.GetInt("UnlockedLevel") == n)
					{
						PlayerPrefs.SetInt("UnlockedLevel", n+1);
					}

					// Merges the stars saved earlier for this level into the mask so the saved
					// per-level record only ever gains bits. This happens after Stars has been
					// counted, so earlier stars are not added to the total again.
					if((PlayerPrefs.GetInt("Level" + n.ToString() + "Stars")&1) != 0)
					{
						levelStars = levelStars|1;
					}
					if((PlayerPrefs.GetInt("Level" + n.ToString() + "Stars")&2) != 0)
					{
						levelStars = levelStars|2;
					}
					if((PlayerPrefs.GetInt("Level" + n.ToString() + "Stars")&4) != 0)
					{
						levelStars = levelStars|4;
					}
					PlayerPrefs.SetInt("Level" + n.ToString() + "Stars", levelStars);

					starIncrement = false;
				}

				if(LevelIncrement == true)
				{

					// Skill points: 10 per star earned this run, plus half the score gained, plus
					// the current player level. For example, 2 stars, 150 points and level 3 give
					// 20 + 75 + 3 = 98.
					finishScreen.transform.GetChild(8).GetChild(1).GetChild(2).GetComponent<Text>().text = ((((Stars - tempStars)*10) + ((Score - tempScore)/2) + PlayerLevel).ToString());
					finishScreen.transform.GetChild(8).GetChild(6).GetChild(2).GetComponent<Text>().text = minimumHealth.ToString() + "%";
					XP += Score - tempScore; 
					SP += ((Stars - tempStars)*10) + ((Score - tempScore)/2) + PlayerLevel;

					// Allows at most six level-ups per finish. Each one costs the current level
					// times 500 XP, e.g. at level 2 with 1200 XP, it goes to level 3 with 200 XP.
					for(int i = 0; i <= 5; i++)
					{
						if(XP > PlayerLevel * 500)
						{
							XP = XP - (PlayerLevel * 500);
							PlayerLevel++;
							// Stores how many levels were gained in this scene relative to the
							// level read in Start.
							PlayerLevelUp = PlayerLevel - InitPlayerLevel;
						}
					}

					PlayerPrefs.SetInt("PlayerLevel", PlayerLevel);
					PlayerPrefs.SetInt("XP", XP);
					PlayerPrefs.SetInt("SP", SP);
					LevelIncrement = false;
				}
			}
			else
			{
				finishScreen.transform.GetChild(0).GetComponent<Text>().text = "Failed";
				finishScreen.transform.GetChild(1).GetChild(0).GetComponent<Text>().text = 0.ToString();
				finishScreen.transform.GetChild(8).GetChild(1).GetChild(2).GetComponent<Text>().text = 0.ToString();
				finishScreen.transform.GetChild(8).GetChild(6).GetChild(2).GetComponent<Text>().text = 0.ToString() + "%";
			}
		
			// Shot and kill totals are saved on both pass and fail.
			PlayerPrefs.SetInt("Shots", Shots);
			PlayerPrefs.SetInt("Kills", Kills);

			finishScreen.transform.GetChild(8).GetChild(2).GetChild(2).GetComponent<Text>().text = (Kills - levelKillsCheck).ToString();
			finishScreen.transform.GetChild(8).GetChild(3).GetChild(2).GetComponent<Text>().text = (Shots - initialShots).ToString();
			finishScreen.transform.GetChild(8).GetChild(4).GetChild(2).GetComponent<Text>().text = timerText.text;
			finishScreen.transform.GetChild(8).GetChild(5).GetChild(2).GetComponent<Text>().text = WeaponUpgrade.ToString();
			
		}
	}

	/// <summary>
	/// The below methods will set the device resolution according to the dropdown input
	/// by the player in the pause menu
	/// </summary>
	public void ResolutionChanged()
	{
		if(SystemInfo.deviceType == DeviceType.Desktop)
		{
			Screen.SetResolution(Screen.resolutions[resolutionList.value].width, Screen.resolutions[resolutionList.value].height, true);
		}
		else if(SystemInfo.deviceType == DeviceType.Handheld)
		{
			if(resolutionList.value == 0)
			{
				Screen.SetResolution(startResWid, startResHig, true);
			}
			else if(resolutionList.value == 1)
			{
				Screen.SetResolution(startResWid/2, startResHig/2, true);
			}
			else
			{
				Screen.SetResolution(startResWid/4, startResHig/4, true);
			}

			PlayerPrefs.SetInt("PresentResolution", resolutionList.value);
		}

		PlayerPrefs.Save();
	}

	public void AntiAliasingSet()
	{
		if(AA.isOn)
		{
			PlayerPrefs.SetInt("AntiAliasing", 1);
		}
		else
		{
			PlayerPrefs.SetInt("AntiAliasing", 0);
		}

		if(PlayerPrefs.GetInt("AntiAliasing", 1) == 1)
		{
			Camera.main.transform.GetComponent<Antialiasing>().enabled = true;
		}
		else
		{
			Camera.main.transform.GetComponent<Antialiasing>().enabled = false;
		}
	}

	public void AutoSprintSet()
	{
		// Flips the stored state rather than reading the toggle, so it assumes autoSprint and the
		// toggle already agree.
		if(autoSprint == true)
		{
			PlayerPrefs.SetInt("AutoSprint", 0);
			autoSprint = false;
			RunButton.GetComponent<RunButtonDown>().isRunnning = false;
		}
		else
		{
			autoSprint = true;
			PlayerPrefs.SetInt("AutoSprint", 1);
		}
	}

	/// <summary>
	/// The below are methods that check whehter a player has changed any game settings and updates
	/// the PlayerPrefs accordingly.
	/// </summary>
	public void SensitivityValueChanged()
	{
		PlayerPrefs.SetFloat("Sensitivity", sensitivitySlider.value*2);
		// The shared sensitivity is read back from the saved value, giving twice the slider value.
		Movement.mouseSensitivity = PlayerPrefs.GetFloat("Sensitivity", 1f);
		FreeCameraJoy.sensitivity = PlayerPrefs.GetFloat("Sensitivity", 1f);
	}

	public void AimingSensitivityValueChanged()
	{
		PlayerPrefs.SetFloat("AimingSensitivity", aimingSensitivity.value);
		Movement.aimingSensitivity = PlayerPrefs.GetFloat("AimingSensitivity");
		FreeCameraJoy.aimingSentive = PlayerPrefs.GetFloat("AimingSensitivity");
	}

	public void MusicVolumeChanged()
	{
		musicVolume = musicSlider.value;
		PlayerPrefs.SetFloat("Music", musicVolume);
	}

	public void SoundVolumeChanged()
	{
		PlayerPrefs.SetFloat("Volume", soundSlider.value/50f);
		AudioListener.volume = soundSlider.value/50f;
	}

	public void OnQualityChanged()
	{
		PlayerPrefs.SetInt("Quality", (int)qualitySlider.value);
		QualitySettings.SetQualityLevel((int)qualitySlider.value, true);
	}

	public void ToggleOptions()
	{
		if(onOptionsEnabled == true)
		{
			pauseMenu.transform.GetChild(6).gameObject.SetActive(true);
			onOptionsEnabled = false;
		}
		else
		{
			pauseMenu.transform.GetChild(6).gameObject.SetActive(false);
			onOptionsEnabled = true;
		}
	}

	/// <summary>
	/// The below methods play the audio if the Star on finish screen is on active
	/// to oove the animation frames as needed on various impacts
	/// </summary>
	public void StarHitOne()
	{
		if(Star1.IsActive())
		{
			starImpactHit.Play();
		}
	}
	public void StarHitTwo()
	{
		if(Star2.IsActive())
		{
			starImpactHit.Play();
		}
	}
	public void StarHitThree()
	{
		if(Start3.IsActive())
		{
			starImpactHit.Play();
		}
	}

	/// <summary>
	/// Sets the pause menu active or inactive. The game is toggled as well along with the 
	/// AudioListner effect
	/// </summary>
	public void Pause ()
	{
		if(!finished)
		{
			//	The below is to toggle the pause menu and handle the Audio and Pause variable.
			if(!pause)
			{
				pauseMenu.SetActive(true);
				AudioListener.pause = true;
				pause = true;
				Cursor.visible = true;
				Cursor.lockState = CursorLockMode.None;
				Time.timeScale = 0;

				joyStick2.SetActive(false);
				joyStick.SetActive(false);
				IronSightButton.SetActive(false);
				FireButton.SetActive(false);
				JumpButton.SetActive(false);
				RunButton.SetActive(false);
			}
			else
			{
				pauseMenu.SetActive(false);
				AudioListener.pause = false;
				pause = false;
				Cursor.visible = false;
				Cursor.lockState = CursorLockMode.Locked;
				Time.timeScale = 1;

				if(SystemInfo.deviceType == DeviceType.Desktop)
				{
					joyStick2.SetActive(false);
					joyStick.SetActive(false);
					IronSightButton.SetActive(false);
					FireButton.SetActive(false);
					JumpButton.SetActive(false);
					RunButton.SetActive(false);
				}
				else
				{
					joyStick2.SetActive(true);
					joyStick.SetActive(true);
					// The left joystick images are made fully transparent each time the game
					// resumes.
					joyStick.GetComponent<Image>().color = new Color32(0, 0, 0, 0);
					joyStick.transform.GetChild(0).GetComponent<Image>().color = new Color32(0, 0, 0, 0);
					IronSightButton.SetActive(true);
					FireButton.SetActive(true);
					JumpButton.SetActive(true);
					RunButton.SetActive(true);
				}
			}
		}
	}

	/// <summary>
	/// Exit this instance. The game will end if the Exit button is presses from the
	/// pause menu.
	/// </summary>
	public void Exit()
	{
		Application.Quit();
	}

	/// <summary>
	/// Restart this instance. The current game will restart from the beginning of the first 
	/// checkpoint.
	/// </summary>
	public void Restart()
	{
		PlayerPrefs.Save();
		Time.timeScale = 1;

		string l = SceneManager.GetActiveScene().name;
		char[] c = l.ToCharArray();
		int num = 1, n=0;
		// Reloads the scene by the level number parsed from its name, so only scenes named "Game"
		// followed by digits reload correctly.
		for(int i = c.Length; i > 4; i--)
		{
			n += (c[i-1] - '0') * num;
			num *= 10;
		}
		SceneManager.LoadSceneAsync("Game" + n.ToString());
	}

	/// <summary>
	/// Take the player to the next available level for playing. This method is to be called when
	/// the level has been finished by given player.
	/// </summary>
	public void Next()
	{
		// The first press shows the details panel, and the second press returns to the main menu.
		if(showFinishDetails == true)
		{
			PlayerPrefs.Save();
			Time.timeScale = 1;
			SceneManager.LoadSceneAsync("MainMenu");
		}
		else
		{
			panelFinishDetails.SetActive(true);
			showFinishDetails = true;

		}
	}
}

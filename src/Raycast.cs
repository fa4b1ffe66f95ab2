/*
 * Drives the player's shooting across two weapon slots, WeaponNo 1 and WeaponNo 2, where slot 2
 * holds the gun chosen by the saved PresentWeapon preference. Start destroys the unused gun models
 * and derives ammo, magazine and rate figures. FixedUpdate sets per-weapon rate, damage, spread
 * and crosshair size, then calls shoot() while fire is held, rounds are loaded and shootTime has
 * reached ROF. shoot() raycasts along frd and reacts by the hit object's tag. Update runs the
 * BowShoot and SniperShoot states, weapon swaps and reload refills, and copies live Ammo and
 * MagzineSize into PresentAmmo and PresentMagSize so each slot keeps its own counts.
 */
using UnityEngine;

/// <summary>
/// Expects its own GameObject to carry the AudioSource components read in Start: at least thirteen,
/// since fireSounds is indexed up to 12. This transform's position is the ray origin for every
/// shot, and its axes turn the spread vector into frd.
/// </summary>
public class Raycast : MonoBehaviour {

    /// <summary>
    /// Fire-rate clock. FixedUpdate adds 45 per second, a shot needs it to reach ROF, and firing
    /// resets it to 0.
    /// </summary>
    float shootTime;
    public GameObject bulletHole;
    public FreeCameraJoy freeCameraJoy;
    public Transform animController;
    public ParticleSystem muzzleFlash, bulletTrail, bulletTrail2;
    public FirePointer fireButton;
    /// <summary>
    /// Copied from fireButton.FirePointerDown on each physics step; it is read only on non-desktop
    /// devices, where it stands in for the Fire1 button.
    /// </summary>
    bool canFire;
    public IronSights ironSight;
    /// <summary>
    /// Fire direction, recomputed with random spread on every physics step; shoot() casts its ray
    /// along whatever value was last set, including shots taken from Update by the BowShoot
    /// release.
    /// </summary>
    public Vector3 frd;
    public Movement Reloading;
    public MovableScript triggeredItems;
    /// <summary>
    /// Threshold shootTime must reach between shots, set per weapon on each physics step. With a
    /// 0.02 s fixed step, shootTime grows 0.9 per step, so ROF 7 needs 8 steps (0.16 s), ROF 23
    /// needs 26 steps (0.52 s) and ROF 58 needs 65 steps (1.3 s).
    /// </summary>
    private float ROF;
    /// <summary>
    /// Per-slot reserve and loaded counts: index 0 belongs to WeaponNo 1 and index 1 to WeaponNo 2.
    /// Update writes the live Ammo and MagzineSize into the current slot every frame, and a swap
    /// loads the other slot's pair back.
    /// </summary>
    public float[] PresentAmmo;
    public float[] PresentMagSize;
    /// <summary>
    /// Local position of the first child recorded in Start; WeaponNo 2 restores it each frame,
    /// while WeaponNo 1 moves that child to a fixed offset instead.
    /// </summary>
    public Vector3 initPosition;
    public GameObject Gun1;
    /// <summary>
    /// The child of gunHolder at index unlockedGunsNo, fetched before Start destroys the other gun
    /// children so this reference survives.
    /// </summary>
    private GameObject Gun2;
    public GameObject gunHolder;



    /// <summary>
    /// Raised by WeaponSwap and cleared either when the swap clip passes its midpoint (which is
    /// when WeaponNo flips) or when swapTimer exceeds 2 seconds.
    /// </summary>
    public bool weaponSwap;



    private float damage;
    public LaserDraw laser;
    RaycastHit hit;
    private GameObject bulletHolePar;
    public GameObject Player, Hand, CrossHair;
    private RectTransform crossHair;
    AudioSource[] fireSounds;
    public UnityEngine.UI.Image magSizeImg;
    public UnityEngine.UI.Image magSizeImg2;
    /// <summary>
    /// Starting loaded and reserve counts of each slot, captured once in Start and used as the
    /// full-bar denominators for the two fill images.
    /// </summary>
    float PistolMag, RifleMag, PistolAmmo, RifleAmmo;
    public LevelManager levelManager;
    public GameObject TrailerParent;
    private int tempMagSize;
    private bool bowShootStart, bowShootEnd;
    public Transform RecoilAnimController;
    public GameObject Arrow;
    public GameObject arrowRenderer;
    /// <summary>
    /// Fully transparent colour that the hit-marker pieces fade toward.
    /// </summary>
    private Color arrowInitcol, arrowPresentCol, trans = new Color(0, 0, 0, 0);
    public GameObject hitCHTarget;
    /// <summary>
    /// Set to 1 by damaging hits in shoot() and reduced by elapsed time each physics step; above
    /// 0.9 the hit marker shows white, below it the marker fades out.
    /// </summary>
    private float hitAlphaTime;
    public CharacterController cc;
    /// <summary>
    /// Alternates between 1 and 2 on each shot with weapon 8, choosing which of the two dual-pistol
    /// clips and muzzle particle systems plays.
    /// </summary>
    private int DualPistol;
    public ParticleSystem GunMuzzle1, GunMuzzle2;
    /// <summary>
    /// Saved attachment flag; 1 skips the muzzle flash and swaps the regular shot sound for
    /// fireSounds[11]. Start forces it to 0 for weapon 10.
    /// </summary>
    private int suppressor;
    bool sniperShoot;
    public GameObject RifleImagePar;
    /// <summary>
    /// Result of the straight-ahead ray that Update casts on handheld devices to slow look
    /// sensitivity over targets.
    /// </summary>
    private RaycastHit magCursor;
    /// <summary>
    /// Decayed toward zero every frame by RecoilController.
    /// </summary>
    private Vector3 currentRecoil1;
    private Vector3 currentRecoil2, recoilKickback = new Vector3(0.01f, 0.01f, -0.1f), currentRecoil3, currentRecoil4, recoilRotation = new Vector3(-5, -1, -4);
    public Transform ironSightTrans, uiCrosshair, uiHitMarker;
    /// <summary>
    /// Active slot: 1 or 2. It is stored as a float and compared with == throughout, so it must
    /// only ever hold those exact values.
    /// </summary>
    public float WeaponNo { get; set; }
    /// <summary>
    /// Reserve rounds outside the magazine for the active slot.
    /// </summary>
    public float Ammo { get; set; }
    /// <summary>
    /// Rounds currently loaded in the active slot, not its capacity; slot-2 values can be
    /// fractional, for example 24.5.
    /// </summary>
    public float MagzineSize { get; set; }
    public float WeaponUpgrade { get; set; }
    public bool ReloadPressed { get; set; }
    public bool Shooting { get; set; }
    /// <summary>
    /// Saved weapon index from 2 to 10. It picks the gun child and image child, and selects
    /// weapon-specific rate, spread, damage, sounds and the BowShoot (6), dual (8) and SniperShoot
    /// (10) paths.
    /// </summary>
    public float unlockedGunsNo { get; set; }
    public bool movingBarTrigger { get; set; }
    /// <summary>
    /// Becomes true when the draw in BowShoot reaches full extent; a release fires only while it is
    /// set, and it is cleared after that shot.
    /// </summary>
    public bool bowCanShoot { get; set; }
    /// <summary>
    /// True between draw cycles. A new press starts a draw only while it is set, and BowShoot sets
    /// it again once the return clip has finished.
    /// </summary>
    public bool bowDoneShoot { get; set; }
    /// <summary>
    /// Full magazine capacity of slot 2, the refill target used by reloads.
    /// </summary>
    public float constantMagSize { get; set; }
    /// <summary>
    /// Seconds since the last accepted WeaponSwap; past 2 it releases weaponSwap.
    /// </summary>
    float swapTimer = 0;
    /// <summary>
    /// Set while the scroll wheel moves, so that a single swap happens once the wheel goes still,
    /// rather than one swap per frame of scrolling.
    /// </summary>
    bool weaponSwapRoll;

    void Start () {
        //Anim
        sniperShoot = false;
        DualPistol = 1;
        // The second material's starting colour is kept so that BowShoot can fade back to it after
        // each release.
        arrowInitcol = arrowRenderer.GetComponent<Renderer>().materials[1].color;
        bowDoneShoot = true;
        bowCanShoot = false;
        bowShootEnd = false;
        bowShootStart = false;
        movingBarTrigger = false;
        // The order of the AudioSource components on this object fixes which sound each index
        // plays.
        fireSounds = GetComponents<AudioSource>();
        crossHair = CrossHair.transform.GetComponent<RectTransform>();
        ReloadPressed = false;
        // Falls back to weapon 2 when no weapon has been saved.
        unlockedGunsNo = PlayerPrefs.GetInt("PresentWeapon", 2);

        // Taken before the destroy loop below, which keeps only this child.
        Gun2 = gunHolder.transform.GetChild((int)unlockedGunsNo).gameObject;
        // Play begins in slot 2, so the first branch of the magazine calculation below does not
        // run in Start.
        WeaponNo = 2;
        // The key is built from the float index, for example "Weapon3" for weapon 3, and it
        // defaults to 1.
        WeaponUpgrade = PlayerPrefs.GetInt("Weapon" + unlockedGunsNo, 1);
        // This local int hides the ironSight field for the rest of Start; its value picks which of
        // Gun2's children 0 to 2 is re-enabled.
        int ironSight = PlayerPrefs.GetInt("WeaponAttachment", 0);
        suppressor = PlayerPrefs.GetInt("Suppressor", 0);
        if (unlockedGunsNo == 10)
        {
            suppressor = 0;
        }
        //Strating check and image
        for (int i = 2; i < 11; i++)
        {
            if (unlockedGunsNo != i)
            {
                Destroy(gunHolder.transform.GetChild(i).gameObject);
            }
            if (i == unlockedGunsNo)
            {
                RifleImagePar.transform.GetChild(i - 2).gameObject.SetActive(true);
            }
            else
            {
                // Deactivating before Destroy hides the image at once, rather than at the end of
                // the frame.
                RifleImagePar.transform.GetChild(i - 2).gameObject.SetActive(false);
                Destroy(RifleImagePar.transform.GetChild(i - 2).gameObject);
            }
        }

        //Attachments
        if (unlockedGunsNo != 6 && unlockedGunsNo != 8 && unlockedGunsNo != 10)
        {
            Gun2.transform.GetChild(0).gameObject.SetActive(false);
            Gun2.transform.GetChild(1).gameObject.SetActive(false);
            Gun2.transform.GetChild(2).gameObject.SetActive(false);
            Gun2.transform.GetChild(ironSight).gameObject.SetActive(true);
            if (suppressor == 1)
            {
                Gun2.transform.GetChild(3).gameObject.SetActive(true);
            }
            else
            {
                Gun2.transform.GetChild(3).gameObject.SetActive(false);
            }
        }

        //set Weapon Upgrade
        if (unlockedGunsNo == 2)
        {
            if (WeaponUpgrade == 1)
            {
                WeaponUpgrade = 1;
            }
        }
        else if (unlockedGunsNo == 3)
        {
            if (WeaponUpgrade == 1)
            {
                WeaponUpgrade = 2;
            }
        }
        else if (unlockedGunsNo == 4)
        {
            if (WeaponUpgrade == 1)
            {
                WeaponUpgrade = 3;
            }
        }
        else if (unlockedGunsNo == 5)
        {
            if (WeaponUpgrade == 1)
            {
                WeaponUpgrade = 4;
            }
        }
        else
        {
            if (WeaponUpgrade == 1)
            {
                WeaponUpgrade = 5;
            }
        }

        // With WeaponNo at 2 this equals PresentAmmo[1] below; for example, an upgrade of 3 gives
        // 600.
        Ammo = WeaponNo * 100 * WeaponUpgrade;

        if (WeaponNo == 1)
        {
            MagzineSize = WeaponNo * 10 * WeaponUpgrade;
        }
        else if (unlockedGunsNo == 10)
        {
            MagzineSize = 10;
        }
        else if (unlockedGunsNo == 8)
        {
            MagzineSize = 20;
        }
        else
        {
            // For WeaponNo 2 this matches constantMagSize. For example, weapon 4 with an upgrade
            // of 3 gives 2×5×3 + 4×1.5 = 36.
            MagzineSize = WeaponNo * 5 * WeaponUpgrade + unlockedGunsNo * 1.5f;
        }

        // increasing mag size
        PresentAmmo = new float[2];
        PresentMagSize = new float[2];

        //increase
        PresentAmmo[0] = 100;
        PresentMagSize[0] = 15;
        PistolMag = PresentMagSize[0];
        PistolAmmo = PresentAmmo[0];

        PresentAmmo[1] = 200 * WeaponUpgrade;
        if (unlockedGunsNo == 10)
        {
            PresentMagSize[1] = 10;
            constantMagSize = 10;
        }
        else if (unlockedGunsNo == 8)
        {
            PresentMagSize[1] = 20;
            constantMagSize = 20;
        }
        else
        {
            // Capacity formula for the non-fixed weapons; weapon 3 with an upgrade of 2 gives 20 +
            // 4.5 = 24.5.
            PresentMagSize[1] = 10 * WeaponUpgrade + unlockedGunsNo * 1.5f;
            constantMagSize = 10 * WeaponUpgrade + unlockedGunsNo * 1.5f;
        }
        RifleMag = PresentMagSize[1];
        RifleAmmo = PresentAmmo[1];

        //ROF
        if (WeaponNo == 1)
        {
            ROF = 23;
        }
        else
        {
            ROF = 7;
        }

        //position reset
        initPosition = transform.GetChild(0).localPosition;

        //Anim
        RecoilAnimController.GetComponent<Animation>()["CompoundBowRecoil"].speed = 1.3f;
        RecoilAnimController.GetComponent<Animation>()["CompoundBowRecoilBack"].speed = 1.5f;
        //Vignette
        if(QualitySettings.GetQualityLevel() < 3)
        {
            Camera.main.GetComponent<UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration>().enabled = false;
        }
        else
        {
            Camera.main.GetComponent<UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration>().enabled = true;
        }

        //Swap Player JOy
        animController.GetChild(0).GetComponent<Animation>()["WeaponSwapNew"].speed = 1;

    }


    /// <summary>
    /// Per physics step: updates hit-marker and crosshair visuals, sets rate and damage for the
    /// active weapon, refreshes the fill bars, rolls the spread into frd, and fires when the input
    /// and the timing allow.
    /// </summary>
    void FixedUpdate()
    {
        // Time.deltaTime inside FixedUpdate returns the fixed step, so this counts down in
        // seconds.
        hitAlphaTime -= Time.deltaTime;

        if (ironSight.pressed == false)
        {
            // The marker stays white for the first 0.1 s after a hit. At exactly 0.9 neither
            // branch runs for that step.
            if (hitAlphaTime > 0.9)
            {
                for (int i = 0; i <= 3; i++)
                {

                    hitCHTarget.transform.GetChild(i).GetComponent<UnityEngine.UI.Image>().color = Color.white;
                    // This lerp sits inside the four-pass loop, so it is applied four times per
                    // step.
                    hitCHTarget.GetComponent<RectTransform>().sizeDelta = Vector2.Lerp(hitCHTarget.GetComponent<RectTransform>().sizeDelta, new Vector2(28, 28), Time.deltaTime);
                }
            }

            if (hitAlphaTime < 0.9)
            {
                for (int i = 0; i <= 3; i++)
                {
                    // A 10% colour step per physics step fades the marker smoothly toward
                    // transparent while it grows toward 100.
                    hitCHTarget.transform.GetChild(i).GetComponent<UnityEngine.UI.Image>().color = Color.Lerp(hitCHTarget.transform.GetChild(i).GetComponent<UnityEngine.UI.Image>().color, trans, 0.1f);
                    hitCHTarget.GetComponent<RectTransform>().sizeDelta = Vector2.Lerp(hitCHTarget.GetComponent<RectTransform>().sizeDelta, new Vector2(100, 100), Time.deltaTime);
                }

            }
        }


        
        if (unlockedGunsNo == 6)
        {
            // Sampled each step so that BowShoot's colour lerps start from the current tint.
            arrowPresentCol = arrowRenderer.GetComponent<Renderer>().materials[1].color;
        }
        if (WeaponNo == 1)
        {
            ROF = 23;
            damage = 10;
            Hand.SetActive(false);
            // Each step pulls the crosshair halfway to its rest size. Above 6 units per second of
            // controller speed, a further 20% pull toward the larger size follows, so it settles
            // in between; for 65 and 105 that is 0.4x + 47, which settles near 78.
            crossHair.sizeDelta = Vector2.Lerp(crossHair.sizeDelta, new Vector2(65, 65), 0.5f);
            if(cc.velocity.magnitude > 6)
            {
                crossHair.sizeDelta = Vector2.Lerp(crossHair.sizeDelta, new Vector2(105, 105), 0.2f);
            }
        }
        else
        {
            // Weapon 6 sets no ROF here and keeps its previous value, which has no effect because
            // weapon 6 never fires through the shootTime path below.
            if (unlockedGunsNo == 2)
            {
                ROF = 7;

                crossHair.sizeDelta = Vector2.Lerp(crossHair.sizeDelta, new Vector2(100, 100), 0.5f);
                if (cc.velocity.magnitude > 6)
                {
                    crossHair.sizeDelta = Vector2.Lerp(crossHair.sizeDelta, new Vector2(140, 140), 0.2f);
                }
            }
            else if (unlockedGunsNo == 3)
            {
                ROF = 6;

                crossHair.sizeDelta = Vector2.Lerp(crossHair.sizeDelta, new Vector2(130, 130), 0.5f);
                if (cc.velocity.magnitude > 6)
                {
                    crossHair.sizeDelta = Vector2.Lerp(crossHair.sizeDelta, new Vector2(170, 170), 0.2f);
                }
            }
            else if (unlockedGunsNo == 4)
            {
                ROF = 5;
                crossHair.sizeDelta = Vector2.Lerp(crossHair.sizeDelta, new Vector2(160, 160), 0.5f);
                if (cc.velocity.magnitude > 6)
                {
                    crossHair.sizeDelta = Vector2.Lerp(crossHair.sizeDelta, new Vector2(200, 200), 0.2f);
                }
            }
            else if (unlockedGunsNo == 5)
            {
                ROF = 6;
                crossHair.sizeDelta = Vector2.Lerp(crossHair.sizeDelta, new Vector2(190, 190), 0.5f);
                if (cc.velocity.magnitude > 6)
                {
                    crossHair.sizeDelta = Vector2.Lerp(crossHair.sizeDelta, new Vector2(230, 230), 0.2f);
                }
            }
            else if (unlockedGunsNo == 6)
            {
                crossHair.sizeDelta = Vector2.Lerp(crossHair.sizeDelta, new Vector2(60, 60), 0.5f);
                if (cc.velocity.magnitude > 6)
                {
                    crossHair.sizeDelta = Vector2.Lerp(crossHair.sizeDelta, new Vector2(100, 100), 0.2f);
                }
            }
            else if (unlockedGunsNo == 7)
            {
                ROF = 4.5f;
                crossHair.sizeDelta = Vector2.Lerp(crossHair.sizeDelta, new Vector2(200, 200), 0.5f);
                if (cc.velocity.magnitude > 6)
                {
                    crossHair.sizeDelta = Vector2.Lerp(crossHair.sizeDelta, new Vector2(240, 240), 0.2f);
                }
            }
            else if (unlockedGunsNo == 8)
            {
                ROF = 10;
                crossHair.sizeDelta = Vector2.Lerp(crossHair.sizeDelta, new Vector2(100, 100), 0.5f);
                if (cc.velocity.magnitude > 6)
                {
                    crossHair.sizeDelta = Vector2.Lerp(crossHair.sizeDelta, new Vector2(140, 140), 0.2f);
                }
            }
            else if (unlockedGunsNo == 9)
            {
                ROF = 6;
                crossHair.sizeDelta = Vector2.Lerp(crossHair.sizeDelta, new Vector2(100, 100), 0.5f);
                if (cc.velocity.magnitude > 6)
                {
                    crossHair.sizeDelta = Vector2.Lerp(crossHair.sizeDelta, new Vector2(140, 140), 0.2f);
                }
            }
            else if (unlockedGunsNo == 10)
            {
                // ROF 58 gives about 1.3 s between shots at a 0.02 s step.
                ROF = 58;
                crossHair.sizeDelta = Vector2.Lerp(crossHair.sizeDelta, new Vector2(300, 300), 0.5f);
                if (cc.velocity.magnitude > 6)
                {
                    crossHair.sizeDelta = Vector2.Lerp(crossHair.sizeDelta, new Vector2(340, 340), 0.2f);
                }
            }
            // Slot-2 damage scales with both the index and the upgrade; weapon 4 with an upgrade
            // of 3 gives 60, while WeaponNo 1 uses a flat 10.
            damage = unlockedGunsNo * 5 * WeaponUpgrade;
            // The hand model is hidden for weapons 6, 8, 9 and 10 in slot 2, and for WeaponNo 1.
            if (unlockedGunsNo == 6 ||unlockedGunsNo == 8 || unlockedGunsNo == 9 || unlockedGunsNo == 10)
            {
                Hand.SetActive(false);
            }
            else
            {
                Hand.SetActive(true);
            }

        }
        shootTime += 45 * Time.deltaTime;
        //Swap
        if (WeaponNo == 1)
        {
            // The bars show the share left of the starting amounts; for example, 9 loaded out of
            // 15 fills the bar to 0.6.
            magSizeImg2.fillAmount = MagzineSize / PistolMag;
            magSizeImg.fillAmount = Ammo / PistolAmmo;
        }
        else
        {
            magSizeImg2.fillAmount = MagzineSize / RifleMag;
            magSizeImg.fillAmount = Ammo / RifleAmmo;
        }
        canFire = fireButton.FirePointerDown;
        // Lateral spread before the forward component of 1: ±0.003 when aiming, ±0.01 for WeaponNo
        // 1, ±0.004 for weapon 6, ±0.02 for weapons 8 and 9, and ±index/90 otherwise (weapon 4
        // gives ±0.044 and weapon 10 gives ±0.111).
        if (ironSight.pressed)
        {
            frd = transform.TransformDirection(new Vector3(Random.Range(-0.003f, 0.003f), Random.Range(-0.003f, 0.003f), 1));
        }
        else
        {
            if (WeaponNo == 1)
            {

                frd = transform.TransformDirection(new Vector3(Random.Range(-0.01f, 0.01f), Random.Range(-0.01f, 0.01f), 1));
                // Scaling by 20 gives the trail a fixed 20° roll plus at most ±0.2° of pitch and
                // yaw.
                TrailerParent.transform.localRotation = Quaternion.Euler(new Vector3(Random.Range(-0.01f, 0.01f), Random.Range(-0.01f, 0.01f), 1) * 20);
            }
            else
            {
                if (unlockedGunsNo == 6)
                {
                    frd = transform.TransformDirection(new Vector3(Random.Range(-0.004f, 0.004f), Random.Range(-0.004f, 0.004f), 1));
                }
                else if (unlockedGunsNo == 8)
                {
                    frd = transform.TransformDirection(new Vector3(Random.Range(-0.02f, 0.02f), Random.Range(-0.02f, 0.02f), 1));
                }
                else if (unlockedGunsNo == 9)
                {
                    frd = transform.TransformDirection(new Vector3(Random.Range(-0.02f, 0.02f), Random.Range(-0.02f, 0.02f), 1));
                }

                else
                {
                    frd = transform.TransformDirection(new Vector3(Random.Range(-(unlockedGunsNo) / 90f, (unlockedGunsNo) / 90f), Random.Range(-(unlockedGunsNo) / 90f, (unlockedGunsNo) / 90f), 1));
                }

            }
        }
        // Desktop reads the held Fire1 button, and other devices use canFire. The two branches
        // fire identically, except that the first dual clip cross-fades on desktop.
        if (SystemInfo.deviceType == DeviceType.Desktop)
        {
            if (Input.GetButton("Fire1"))
            {
                // Shooting reports that the trigger is held while not reloading, even on steps
                // where no shot fires because the magazine is empty or the rate gate is closed.
                if (Reloading.Reloading == false)
                {
                    if (MagzineSize > 0)
                    {
                        // Rate gate: a shot fires only once shootTime has caught up with ROF.
                        if (shootTime >= ROF)
                        {

                            if (WeaponNo == 1)
                            {
                                shoot();
                                if (ironSight.pressed == false)
                                {
                                    bulletTrail.Play();
                                }

                                shootTime = 0;
                                MagzineSize -= 1;
                            }
                            else
                            {
                                // Weapon 6 does nothing here; its shot is taken on release in
                                // Update.
                                if (unlockedGunsNo == 6)
                                {
                                }
                                else if (unlockedGunsNo == 8)
                                {
                                    // Each shot plays one side's clip and muzzle, then flips
                                    // DualPistol so the next shot uses the other side.
                                    if (DualPistol == 1)
                                    {
                                        animController.GetComponent<Animation>()["DualPistol1"].speed = 2.2f;
                                        animController.GetComponent<Animation>().CrossFade("DualPistol1");
                                        DualPistol = 2;
                                        GunMuzzle1.Play();
                                    }
                                    else
                                    {
                                        animController.GetComponent<Animation>()["DualPistol2"].speed = 2.2f;
                                        animController.GetComponent<Animation>().Play("DualPistol2");
                                        DualPistol = 1;
                                        GunMuzzle2.Play();
                                    }
                                }
                                else if (unlockedGunsNo == 10)
                                {
                                    // Starts the SniperShoot recoil state that Update runs, and
                                    // blocks WeaponSwap until it clears.
                                    sniperShoot = true;
                                }
                                else
                                {
                                    if (suppressor != 1)
                                    {
                                        // Each unsuppressed shot gets a muzzle flash of random
                                        // size and rotation.
                                        ParticleSystem.MainModule main = muzzleFlash.main;
                                        main.startSize = Random.Range(0.25f, 0.35f);
                                        main.startRotation = Random.Range(0, 360);
                                        muzzleFlash.Play();

                                    }
                                    if (ironSight.pressed == false)
                                    {
                                        bulletTrail.Play();

                                    }
                                }

                                // The shared fire step for every slot-2 weapon except 6: raycast,
                                // reset the clock, spend one round.
                                if (unlockedGunsNo != 6)
                                {
                                    shoot();
                                    shootTime = 0;
                                    MagzineSize -= 1;
                                }
                            }
                        }

                        // This sits outside the rate gate, so the clip is requested on every step
                        // the trigger is held with rounds loaded, not just on firing steps.
                        if (WeaponNo == 1)
                        {
                            animController.GetComponent<Animation>()["RecoilPistol"].speed = 1.5f;
                            animController.GetComponent<Animation>().Play("RecoilPistol");
                        }
                    }

                    Shooting = true;
                }
                else
                {
                    Shooting = false;
                }
            }
            else
            {
                Shooting = false;
            }

        }
        else
        {
            // Mirrors the desktop branch using the on-screen button state.
            if (canFire == true)
            {
                if (Reloading.Reloading == false)
                {
                    if (MagzineSize > 0)
                    {
                        if (shootTime >= ROF)
                        {

                            if (WeaponNo == 1)
                            {
                                shoot();
                                if (ironSight.pressed == false)
                                {
                                    bulletTrail.Play();
                                }

                                shootTime = 0;
                                MagzineSize -= 1;
                            }
                            else
                            {
                                if (unlockedGunsNo == 6)
                                {
                                }
                                else if (unlockedGunsNo == 8)
                                {
                                    if (DualPistol == 1)
                                    {
                                        animController.GetComponent<Animation>()["DualPistol1"].speed = 2.2f;
                                        // This branch uses Play where the desktop branch
                                        // cross-fades into the same clip.
                                        animController.GetComponent<Animation>().Play("DualPistol1");
                                        DualPistol = 2;
                                        GunMuzzle1.Play();
                                    }
                                    else
                                    {
                                        animController.GetComponent<Animation>()["DualPistol2"].speed = 2.2f;
                                        animController.GetComponent<Animation>().Play("DualPistol2");
                                        DualPistol = 1;
                                        GunMuzzle2.Play();
                                    }
                                }
                                else if (unlockedGunsNo == 10)
                                {
                                    sniperShoot = true;
                                }
                                else
                                {
                                    if (suppressor != 1)
                                    {
                                        ParticleSystem.MainModule main = muzzleFlash.main;
                                        main.startSize = Random.Range(0.25f, 0.35f);
                                        main.startRotation = Random.Range(0, 360);
                                        muzzleFlash.Play();
                                    }
                                    if (ironSight.pressed == false)
                                    {
                                        bulletTrail.Play();
                                    }
                                }

                                if (unlockedGunsNo != 6)
                                {
                                    shoot();
                                    shootTime = 0;
                                    MagzineSize -= 1;
                                }
                            }
                        }
                        if (WeaponNo == 1)
                        {
                            animController.GetComponent<Animation>()["RecoilPistol"].speed = 1.5f;
                            animController.GetComponent<Animation>().Play("RecoilPistol");
                        }
                    }

                    Shooting = true;
                }
                else
                {
                    Shooting = false;
                }
            }
            else
            {
                Shooting = false;
            }
        }



    }
    /// <summary>
    /// Called from Update only for weapon 10 in slot 2. It keeps requesting the recoil clip while
    /// the flag is set, then clears the flag once the clip's time passes 1, which lets WeaponSwap
    /// run again.
    /// </summary>
    void SniperShoot()
    {
        if (sniperShoot)
        {
            animController.GetComponent<Animation>().Play("SniperRecoil");

            if (animController.GetComponent<Animation>()["SniperRecoil"].time > 1)
            {
                sniperShoot = false;
            }
        }
    }
    /// <summary>
    /// Two phases driven by flags set in Update. The draw phase tints the second material toward
    /// blue and plays the draw clip until the controller's local z passes 0.199. The return phase
    /// fades the colour back and plays the return clip until z drops below 0.01, which re-arms the
    /// next draw.
    /// </summary>
    void BowShoot()
    {

        if (bowShootStart)
        {
            //stretching until animation end
            arrowRenderer.GetComponent<Renderer>().materials[1].color = Color.Lerp(arrowPresentCol, Color.blue, 0.2f);
            RecoilAnimController.GetComponent<Animation>().Play("CompoundBowRecoil");
            // Stopping here freezes the pose at full draw, and the release check in Update needs
            // this clip to have stopped before it accepts a release.
            if (RecoilAnimController.localPosition.z > 0.199f)
            {
                RecoilAnimController.GetComponent<Animation>().Stop("CompoundBowRecoil");
                bowCanShoot = true;
            }
        }
        if (bowShootEnd)
        {
            arrowRenderer.GetComponent<Renderer>().materials[1].color = Color.Lerp(arrowPresentCol, arrowInitcol, 0.2f);
            RecoilAnimController.GetComponent<Animation>().Play("CompoundBowRecoilBack");
            if (RecoilAnimController.localPosition.z < 0.01f)
            {
                RecoilAnimController.GetComponent<Animation>().Stop("CompoundBowRecoilBack");
                // Clearing the end flag together with setting the done flag ends the cycle, so the
                // next press can begin a new draw.
                bowDoneShoot = true;
                bowShootEnd = false;
            }
        }
    }
    /// <summary>
    /// Fires one hit-scan shot. It interrupts running, counts the shot, randomises the trail, plays
    /// the weapon's sound, then casts a 100-unit ray along frd and applies damage, score or
    /// triggers according to the tag of the object hit.
    /// </summary>
    void shoot() 
    {
        // Firing cancels running on the player's Movement component and resets its run-timer
        // fields.
        Player.transform.GetComponent<Movement>().Running = false;
        Player.transform.GetComponent<Movement>().timeCheck = true;
        Player.transform.GetComponent<Movement>().runTime = 0;
        levelManager.Shots++;
        // The trail roll is fixed at 24°, with ±index/90 × 24 of pitch and yaw; for weapon 5 that
        // is about ±1.33°.
        TrailerParent.transform.localRotation = Quaternion.Euler(new Vector3(Random.Range(-(unlockedGunsNo) / 90f, (unlockedGunsNo) / 90f), Random.Range(-(unlockedGunsNo) / 90f, (unlockedGunsNo) / 90f), 1) * 24);

        if (WeaponNo == 1)
        {
            fireSounds[0].Play();
            // The delayed sound starts only when it is not already playing, so rapid fire does not
            // stack copies.
            if (fireSounds[2].isPlaying == false)
            {
                fireSounds[2].PlayDelayed(0.2f);
            }
        }
        else
        {
            if (unlockedGunsNo == 6)
            {
            }
            else if (unlockedGunsNo == 8)
            {
                fireSounds[1].Play();
            }
            else if (unlockedGunsNo == 10)
            {
                fireSounds[12].Play();
            }
            else
            {
                // Recoil speed falls as ROF rises: weapon 2 (ROF 7) plays at 1, weapon 4 (ROF 5)
                // at 3, and weapon 7 (ROF 4.5) at 3.5.
                animController.GetComponent<Animation>()["Recoil"].speed = 8 - ROF;
                animController.GetComponent<Animation>().Play("Recoil");
                if (suppressor != 1)
                {
                    fireSounds[1].Play();
                }
                else
                {
                    fireSounds[11].Play();
                }

                if (fireSounds[2].isPlaying == false)
                {
                    fireSounds[2].PlayDelayed(0.2f);
                }
            }
        }
        
        
        // Nothing happens when the ray hits nothing within 100 units, apart from the sounds and
        // effects already played.
        if (Physics.Raycast(transform.position, frd, out hit, 100))
        {

            // Target hits spawn a bullet hole parented through AutoDestroy with its mesh hidden;
            // only the fall-through case at the end shows the mesh.
            if (hit.transform.tag == "Enemies")
            {
                hit.transform.GetComponent<EnemyAI>().Health -= damage;
                hitAlphaTime = 1;
                bulletHolePar = Instantiate(bulletHole, hit.point, Quaternion.FromToRotation(Vector3.up, hit.normal));
                bulletHolePar.GetComponent<AutoDestroy>().parentObject = hit.transform.gameObject;
                bulletHolePar.GetComponent<AutoDestroy>().renderMesh = false;
            }
            else if (hit.transform.tag == "Button")
            {
                // Each hit on a button marks its parent's MovableScript as triggered and adds 10
                // score, including repeat hits.
                hit.transform.parent.GetComponent<MovableScript>().triggered = true;
                levelManager.Score += 10;
                bulletHolePar = Instantiate(bulletHole, hit.point, Quaternion.FromToRotation(Vector3.up, hit.normal));
                bulletHolePar.GetComponent<AutoDestroy>().parentObject = hit.transform.gameObject;
                bulletHolePar.GetComponent<AutoDestroy>().renderMesh = false;
            }

            else if (hit.transform.tag == "EnemyBot")
            {
                hit.transform.GetComponent<EnemyBotController>().Health -= damage;
                hitAlphaTime = 1;
                hit.transform.GetComponent<EnemyBotController>().Bhit = true;
                hit.transform.GetComponent<EnemyBotController>().HitCount++;


                // Score is awarded only while health is still above zero after this shot's damage.
                if (hit.transform.root.GetComponent<EnemyBotController>().Health > 0)
                {
                    levelManager.Score += 10;
                }

                bulletHolePar = Instantiate(bulletHole, hit.point, Quaternion.FromToRotation(Vector3.up, hit.normal));
                bulletHolePar.GetComponent<AutoDestroy>().parentObject = hit.transform.gameObject;
                bulletHolePar.GetComponent<AutoDestroy>().renderMesh = false;
            }
            else if (hit.transform.tag == "EnemyBotHead")
            {
                // Head-shot bonuses are checked before damage is applied, so the killing head shot
                // still earns them, while later hits on a dead bot do not.
                if (hit.transform.root.GetComponent<EnemyBotController>().Health > 0)
                {
                    hit.transform.root.GetComponent<EnemyBotController>().headShot = true;
                    levelManager.headShots++;
                    levelManager.Score += 50;
                    levelManager.CreateKillCount(3, 150);
                }

                // Head hits multiply damage by 100; for example, 60 damage removes 6000.
                hit.transform.root.GetComponent<EnemyBotController>().Health -= damage * 100;
                hitAlphaTime = 1;
                bulletHolePar = Instantiate(bulletHole, hit.point, Quaternion.FromToRotation(Vector3.up, hit.normal));
                bulletHolePar.GetComponent<AutoDestroy>().parentObject = hit.transform.gameObject;
                bulletHolePar.GetComponent<AutoDestroy>().renderMesh = false;
            }
            else if (hit.transform.tag == "Laser")
            {
                // Hitting a laser disables its shooting through the LaserDraw on its first child.
                hit.transform.GetChild(0).GetComponent<LaserDraw>().canShoot = false;
                levelManager.Score += 10;
                bulletHolePar = Instantiate(bulletHole, hit.point, Quaternion.FromToRotation(Vector3.up, hit.normal));
                bulletHolePar.GetComponent<AutoDestroy>().parentObject = hit.transform.gameObject;
                bulletHolePar.GetComponent<AutoDestroy>().renderMesh = false;
            }
            else if (hit.transform.tag == "Turret")
            {
                // Turret health lives on the parent, while Turret2 health lives on the object hit.
                hit.transform.parent.GetComponent<TurretController>().health -= damage;
                hitAlphaTime = 1;
                bulletHolePar = Instantiate(bulletHole, hit.point, Quaternion.FromToRotation(Vector3.up, hit.normal));
                bulletHolePar.GetComponent<AutoDestroy>().parentObject = hit.transform.gameObject;
                bulletHolePar.GetComponent<AutoDestroy>().renderMesh = false;
            }
            else if (hit.transform.tag == "Turret2")
            {
                hit.transform.GetComponent<TestTurretController>().health -= damage;
                hitAlphaTime = 1;
                bulletHolePar = Instantiate(bulletHole, hit.point, Quaternion.FromToRotation(Vector3.up, hit.normal));
                bulletHolePar.GetComponent<AutoDestroy>().parentObject = hit.transform.gameObject;
                bulletHolePar.GetComponent<AutoDestroy>().renderMesh = false;
            }
            else if (hit.transform.tag == "WeightDoorButton")
            {

            }
            else if (hit.transform.tag == "Finish")
            {

            }

            else if (hit.transform.tag == "MovingBarTrigger")
            {
                // The movingBarTrigger flag is shared by all bars of this tag. Each hit moves the
                // bar 10% of 14.1, that is 1.41 units along x, toward negative x and positive x on
                // alternate hits.
                if (movingBarTrigger == false)
                {
                    hit.transform.position = Vector3.Lerp(hit.transform.position, new Vector3(hit.transform.position.x - 14.1f, hit.transform.position.y, hit.transform.position.z), 0.1f);
                    movingBarTrigger = true;
                }
                else
                {
                    hit.transform.position = Vector3.Lerp(hit.transform.position, new Vector3(hit.transform.position.x + 14.1f, hit.transform.position.y, hit.transform.position.z), 0.1f);
                    movingBarTrigger = false;
                }


                bulletHolePar = Instantiate(bulletHole, hit.point, Quaternion.FromToRotation(Vector3.up, hit.normal));
                bulletHolePar.GetComponent<AutoDestroy>().parentObject = hit.transform.gameObject;
                bulletHolePar.GetComponent<AutoDestroy>().renderMesh = false;
            }

            else if (hit.transform.tag == "KeepShootDoor")
            {
                levelManager.Score += 10;
                // Keeps the door's parent marked as shot, with its count set to one second past
                // the current time; repeated hits push that time forward.
                hit.transform.parent.GetComponent<MovableScript>().shot = true;
                hit.transform.parent.GetComponent<MovableScript>().count = Time.time + 1;
                bulletHolePar = Instantiate(bulletHole, hit.point, Quaternion.FromToRotation(Vector3.up, hit.normal));
                bulletHolePar.GetComponent<AutoDestroy>().parentObject = hit.transform.gameObject;
                bulletHolePar.GetComponent<AutoDestroy>().renderMesh = false;
            }

            else if (hit.transform.tag == "Zombie")
            {
                // Score is checked before damage, so the hit that brings health to zero still
                // counts. No bullet hole is spawned for zombies.
                if (hit.transform.parent.GetComponent<ZombieController>().Health > 0)
                {
                    levelManager.Score += 10;
                }

                hitAlphaTime = 1;
                // Damage is divided by 6 and rounded up: 60 gives 10, 25 gives 5, and WeaponNo 1's
                // 10 gives 2.
                hit.transform.parent.GetComponent<ZombieController>().Health -= (int)Mathf.Ceil(damage / 6);
            }
            else if (hit.transform.tag == "ZombieHead")
            {
                if (hit.transform.root.GetComponent<ZombieController>().Health > 0)
                {
                    levelManager.Score += 50;
                }
                hitAlphaTime = 1;
                // A head hit removes 1000 health regardless of weapon damage.
                hit.transform.root.GetComponent<ZombieController>().Health -= 1000;
                hit.transform.root.GetComponent<ZombieController>().headShot = true;
            }
            else if (hit.rigidbody != null && hit.transform.tag == "WeightDoorTrigger")
            {
                // Pushes the body along this object's forward axis at the hit point. Without a
                // rigidbody, this tag falls through to the default bullet hole.
                hit.rigidbody.AddForceAtPosition(transform.forward * 20, hit.point);
            }
            else
            {
                // Default case: a visible bullet hole parented to whatever was hit.
                bulletHolePar = Instantiate(bulletHole, hit.point, Quaternion.FromToRotation(Vector3.up, hit.normal));
                bulletHolePar.GetComponent<AutoDestroy>().parentObject = hit.transform.gameObject;
                bulletHolePar.GetComponent<AutoDestroy>().renderMesh = true;
            }


        }

    }

    //Recoil
    void RecoilController()
    {
        // We lerp target recoil to zero continuously so it resets to zero.

        currentRecoil1 = Vector3.Lerp(currentRecoil1, Vector3.zero, 0.1f);

        // We then lerp currentRecoil1 to currentRecoil2, so it slowly trails behind.
        currentRecoil2 = Vector3.Lerp(currentRecoil2, currentRecoil1, 0.1f);

        // We repeat the process with differing speeds to get nice results.

        currentRecoil3 = Vector3.Lerp(currentRecoil3, Vector3.zero, 0.1f);
        currentRecoil4 = Vector3.Lerp(currentRecoil4, currentRecoil3, 0.1f);
    }

    /// <summary>
    /// Per frame: recoil decay, crosshair and vignette state, look sensitivity, the BowShoot and
    /// SniperShoot states and their input, swap handling, reload refills, the automatic reload,
    /// write-back of slot counts, and camera shake during recoil.
    /// </summary>
    public void Update()
    {
        RecoilController();
        // The crosshair is hidden while reloading or aiming.
        if(Reloading.Reloading || ironSight.pressed)
        {
            CrossHair.SetActive(false);
        }
        else
        {
            CrossHair.SetActive(true);
        }
        // Eases the camera effect 20% per frame toward its aiming or hip settings, at the same
        // quality threshold Start used to enable it.
        if(QualitySettings.GetQualityLevel() > 2)
        {
            if (ironSight.pressed)
            {
                Camera.main.GetComponent<UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration>().intensity = Mathf.Lerp(Camera.main.GetComponent<UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration>().intensity, 0.4f, 0.2F);
                Camera.main.GetComponent<UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration>().blur = Mathf.Lerp(Camera.main.GetComponent<UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration>().blur, 0.8f, 0.2F);
                Camera.main.GetComponent<UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration>().blurDistance = Mathf.Lerp(Camera.main.GetComponent<UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration>().blurDistance, 1f, 0.2F);
            }
            else
            {
                Camera.main.GetComponent<UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration>().intensity = Mathf.Lerp(Camera.main.GetComponent<UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration>().intensity, 0.1f, 0.2F);
                Camera.main.GetComponent<UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration>().blur = Mathf.Lerp(Camera.main.GetComponent<UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration>().blur, 0.2f, 0.2F);
                Camera.main.GetComponent<UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration>().blurDistance = Mathf.Lerp(Camera.main.GetComponent<UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration>().blurDistance, 0.4f, 0.2F);
            }
        }
        // On handheld devices a straight-forward ray, not the spread frd, slows sensitivity toward
        // 10 over enemy and turret tags.
        if (SystemInfo.deviceType == DeviceType.Handheld)
        {
            if (Physics.Raycast(transform.position, transform.forward, out magCursor, 100))
            {
                if (magCursor.transform.tag == "Enemies")
                {
                    freeCameraJoy.sensitivityMultiplier = (int)Mathf.Lerp(freeCameraJoy.sensitivityMultiplier, 10, 0.5f);
                }
                else if (magCursor.transform.tag == "EnemyBot")
                {
                    freeCameraJoy.sensitivityMultiplier = (int)Mathf.Lerp(freeCameraJoy.sensitivityMultiplier, 10, 0.5f);
                }

                else if (magCursor.transform.tag == "EnemyBotHead")
                {
                    freeCameraJoy.sensitivityMultiplier = (int)Mathf.Lerp(freeCameraJoy.sensitivityMultiplier, 10, 0.5f);
                }

                else if (magCursor.transform.tag == "Turret")
                {
                    freeCameraJoy.sensitivityMultiplier = (int)Mathf.Lerp(freeCameraJoy.sensitivityMultiplier, 10, 0.5f);
                }
                else if (magCursor.transform.tag == "Turret2")
                {
                    freeCameraJoy.sensitivityMultiplier = (int)Mathf.Lerp(freeCameraJoy.sensitivityMultiplier, 10, 0.5f);
                }
                else
                {
                    freeCameraJoy.sensitivityMultiplier = (int)Mathf.Lerp(freeCameraJoy.sensitivityMultiplier, 80, 0.5f);
                }
            }
        }
        // This runs after the handheld block in the same frame and truncates to int. Over an enemy
        // from 80 without aiming, the value goes 45 then 62, and each frame afterwards the pair of
        // steps settles it at 56.
        if (ironSight.pressed)
        {
            freeCameraJoy.sensitivityMultiplier = (int)Mathf.Lerp(freeCameraJoy.sensitivityMultiplier, 50, 0.5f);
        }
        else
        {
            freeCameraJoy.sensitivityMultiplier = (int)Mathf.Lerp(freeCameraJoy.sensitivityMultiplier, 80, 0.5f);
        }


        //Ironsights
        if (unlockedGunsNo == 6 || unlockedGunsNo == 8)
        {
            if (WeaponNo == 2)
            {
                if (ironSight.pressed)
                {
                    ironSight.pressed = false;
                }
            }

        }


        //Bow
        if (unlockedGunsNo == 6)
        {
            if (WeaponNo != 1)
            {
                BowShoot();
            }
        }

        if (unlockedGunsNo == 10)
        {
            if (WeaponNo != 1)
            {
                SniperShoot();

            }
        }

        if (unlockedGunsNo == 6)
        {
            if (WeaponNo != 1)
            {
                if (SystemInfo.deviceType == DeviceType.Desktop)
                {

                    // A press begins a draw only when the previous cycle has finished, and the
                    // draw sound starts unless it is already playing.
                    if (Input.GetButtonDown("Fire1"))
                    {
                        if (bowDoneShoot)
                        {
                            bowShootEnd = false;
                            bowShootStart = true;
                            bowDoneShoot = false;
                            if (WeaponNo != 1)
                            {
                                if (fireSounds[5].isPlaying == false)
                                {
                                    fireSounds[5].Play();
                                }
                            }


                        }

                    }

                    // A release while the draw clip is still playing is ignored, and the bow then
                    // stays drawn until a later release.
                    if (Input.GetButtonUp("Fire1"))
                    {
                        if (!RecoilAnimController.GetComponent<Animation>().IsPlaying("CompoundBowRecoil"))
                        {
                            bowShootEnd = true;
                            bowShootStart = false;

                            // The arrow fires only if the draw reached full extent; a release
                            // without it just starts the return.
                            if (bowCanShoot == true)
                            {
                                if (WeaponNo != 1)
                                {
                                    shoot();
                                    if (fireSounds[6].isPlaying == false)
                                    {
                                        fireSounds[6].Play();
                                    }
                                }
                                bowCanShoot = false;
                            }
                        }
                    }
                }
                else
                {
                    // The on-screen button's press and release flags are cleared here when acted
                    // on, so each one counts once.
                    if (fireButton.ShootDown == true)
                    {
                        if (bowDoneShoot)
                        {
                            bowShootEnd = false;
                            bowShootStart = true;
                            bowDoneShoot = false;
                            fireButton.ShootDown = false;
                            if (WeaponNo != 1)
                            {
                                if (fireSounds[5].isPlaying == false)
                                {
                                    fireSounds[5].Play();
                                }
                            }


                        }

                    }

                    // ShootUp is cleared only when accepted, so a release made mid-draw stays
                    // pending and fires on the first frame the draw clip has stopped.
                    if (fireButton.ShootUp == true)
                    {
                        if (!RecoilAnimController.GetComponent<Animation>().IsPlaying("CompoundBowRecoil"))
                        {
                            bowShootEnd = true;
                            bowShootStart = false;
                            fireButton.ShootUp = false;
                            if (bowCanShoot == true)
                            {
                                if (WeaponNo != 1)
                                {
                                    shoot();
                                    if (fireSounds[6].isPlaying == false)
                                    {
                                        fireSounds[6].Play();
                                    }
                                }
                                bowCanShoot = false;
                            }
                        }
                    }
                }
            }
        }
        //chabge weapon
        if (Input.GetButtonUp("Swap"))
        {
            // Releasing Swap, releasing key 2, or a scroll wheel coming to rest all go through
            // WeaponSwap, which ignores requests while a swap is still in progress.
            WeaponSwap();
        }

        //Swap
        if (Input.GetAxis("Mouse ScrollWheel") != 0f)
        {
            weaponSwapRoll = true;
        }
        if (weaponSwapRoll == true && Input.GetAxis("Mouse ScrollWheel") == 0)
        {
            // We can use this as an indication that they've stopped scrolling.
            WeaponSwap();
            weaponSwapRoll = false;
        }


        if (Input.GetKeyUp(KeyCode.Alpha2))
        {
            WeaponSwap();
        }

        // Past the swap clip's midpoint the active slot flips and loads the other slot's stored
        // counts. The flag is cleared at once, so this happens once per swap.
        if (animController.GetChild(0).GetComponent<Animation>()["WeaponSwapNew"].time > animController.GetChild(0).GetComponent<Animation>()["WeaponSwapNew"].length / animController.GetChild(0).GetComponent<Animation>()["WeaponSwapNew"].speed / 2)
        {
            if (weaponSwap)
            {
                if (WeaponNo == 1)
                {
                    WeaponNo = 2;
                    Ammo = PresentAmmo[1];
                    MagzineSize = PresentMagSize[1];
                }
                else
                {
                    WeaponNo = 1;
                    Ammo = PresentAmmo[0];
                    MagzineSize = PresentMagSize[0];
                }

                weaponSwap = false;
            }

        }

        // Shows the active slot's model and sets the first child's position for it every frame.
        if (WeaponNo == 1)
        {
            transform.GetChild(0).localPosition = new Vector3(0.161f, -0.07f, -0.115f);
            Gun2.SetActive(false);
            Gun1.SetActive(true);
        }
        else
        {
            transform.GetChild(0).localPosition = initPosition;
            Gun2.SetActive(true);
            Gun1.SetActive(false);
        }

        //change weapon
        if (weaponSwap)
        {
            // Counts how long the current swap has been pending.
            swapTimer += Time.deltaTime;
        }

        // Releases the swap flag after 2 seconds even if the midpoint was never reached, in which
        // case the slot does not change.
        if (swapTimer > 2)
        {
            weaponSwap = false;
        }
        // Any clip on the first child other than the swap clip that has reached at least 1/1.1
        // (about 91%) of its length completes a reload. The below-capacity check stops refills on
        // later frames once the magazine is full.
        if (animController.GetChild(0).GetComponent<Animation>().isPlaying)
        {
            foreach (AnimationState state in animController.GetChild(0).GetComponent<Animation>())
            {
                if (animController.GetChild(0).GetComponent<Animation>().IsPlaying(state.name) && state.name != "WeaponSwapNew" && state.time >= state.length / 1.1f)
                {
                    if (WeaponNo == 1)
                    {

                        // Slot 1 refills to 15. For example, with 3 loaded and 40 in reserve, the
                        // reserve becomes 40 − 15 + 3 = 28 and 15 are loaded.
                        if (MagzineSize < WeaponNo * 15)
                        {
                            if (Ammo > WeaponNo * 15)
                            {
                                Ammo -= WeaponNo * 15;
                                Ammo += MagzineSize;
                                MagzineSize = WeaponNo * 15;
                            }
                            else
                            {
                                // With a small reserve, leftover rounds are pooled first. For
                                // example, 3 loaded and 14 in reserve pool to 17, leaving 15
                                // loaded and 2 in reserve; 3 loaded and 10 in reserve pool to 13,
                                // leaving 13 loaded and 0 in reserve.
                                Ammo += MagzineSize;
                                if (Ammo > WeaponNo * 15)
                                {
                                    MagzineSize = WeaponNo * 15;
                                    Ammo -= MagzineSize;
                                }
                                else
                                {
                                    MagzineSize = Ammo;
                                    Ammo = 0;
                                }
                            }
                            ReloadPressed = false;
                        }
                    }
                    else
                    {
                        // Slot 2 refills to constantMagSize. For example, at a capacity of 24.5
                        // with 4.5 loaded and 100 in reserve, the reserve becomes 80; with 20 in
                        // reserve, the pool of 24.5 is not above capacity, so all 24.5 load and
                        // the reserve is 0.
                        if (MagzineSize < constantMagSize)
                        {
                            if (Ammo > constantMagSize)
                            {
                                Ammo -= constantMagSize;
                                Ammo += MagzineSize;
                                // The fixed sizes for weapons 10 and 8, and the formula for the
                                // others, match the constantMagSize values set in Start.
                                if (unlockedGunsNo == 10)
                                {
                                    MagzineSize = 10;
                                }
                                else if (unlockedGunsNo == 8)
                                {
                                    MagzineSize = 20;
                                }
                                else
                                {
                                    MagzineSize = WeaponNo * 5 * WeaponUpgrade + unlockedGunsNo * 1.5f;
                                }
                            }
                            else
                            {
                                Ammo += MagzineSize;
                                if (Ammo > constantMagSize)
                                {
                                    MagzineSize = constantMagSize;
                                    Ammo -= MagzineSize;
                                }
                                else
                                {
                                    MagzineSize = Ammo;
                                    Ammo = 0;
                                }
                            }
                            ReloadPressed = false;
                        }
                    }
                }
            }
        }

        // Starts a reload automatically when the magazine is empty and there is reserve ammo,
        // provided no reload is already running.
        if (MagzineSize < 1)
        {
            if (Reloading.Reloading == false)
            {
                if (Ammo > 0)
                {
                    ReloadPress();
                    Reloading.Reload();
                }
            }
        }




        // Write-back keeps the active slot's stored pair current, so that the next swap can
        // restore it.
        if (WeaponNo == 1)
        {
            PresentAmmo[0] = Ammo;
            PresentMagSize[0] = MagzineSize;

        }
        else
        {
            PresentAmmo[1] = Ammo;
            PresentMagSize[1] = MagzineSize;
        }

        // While the Recoil clip plays and the controller's local yaw is exactly 0, the player's
        // Euler angles come from a vector built from the controller rotation's x component and a
        // random point in a sphere of radius 0.8. The vector's x is dropped, its y is divided by
        // 8, and the result is rotated by the camera's rotation.
        Quaternion initRot = Camera.main.transform.rotation;
        Vector3 rndInsideSphere = Random.insideUnitSphere * 0.8f;
        rndInsideSphere .x = 0;
        rndInsideSphere.y = rndInsideSphere.y / 8;
        Vector3 target = new Vector3(animController.transform.localRotation.x * 150,
                              animController.transform.localRotation.x * rndInsideSphere.y * 350,
                              animController.transform.localRotation.x * rndInsideSphere.z * 1500);
        if (animController.GetComponent<Animation>().IsPlaying("Recoil"))
        {
            if (animController.transform.localEulerAngles.y == 0)
            {
                Player.transform.eulerAngles = initRot * target;
            }

        }


    }

    /// <summary>
    /// Marks a reload as requested; the refill in Update clears the flag once it loads rounds.
    /// </summary>
    public void ReloadPress()
    {
        ReloadPressed = true;
    }
    //Swap
    public void WeaponSwap()
    {
        // A swap is accepted only when no reload, bow draw, sniper recoil or swap is already
        // running.
        if (Reloading.Reloading == false && bowShootStart == false && sniperShoot == false &&  weaponSwap == false && MagzineSize >= 0 )
        {
            weaponSwap = true;
            // Pending on-screen press and release events are dropped, so they cannot act on the
            // weapon being swapped in.
            fireButton.ShootDown = false;
            fireButton.ShootUp = false;
            swapTimer = 0;
            
            animController.GetChild(0).GetComponent<Animation>().Play("WeaponSwapNew");
        }
    }

}

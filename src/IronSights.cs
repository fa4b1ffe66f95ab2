/*
 * Toggles an aiming state and, on every physics step, eases the main camera's field of view and
 * the local positions of `player` and `rayCast` toward either an aimed pose or the hip pose. On
 * desktop, releasing Fire2 flips `pressed`; on any device, `ButtonPressed` flips it under the same
 * gun rules. The aimed pose depends on `Raycast.WeaponNo`, the stored `WeaponAttachment`
 * preference and `Raycast.unlockedGunsNo`. A reload is requested by setting `reloadCalled`.
 * `Update` then turns it into one call to `Movement.Reload` on `reloadController`, and
 * `IronSightController` leaves everything untouched while that component reports `Reloading`.
 */
using UnityEngine;

public class IronSights : MonoBehaviour
{
    public Transform player;
    /// <summary>
    /// Aimed local position for `player`, used when no gun-specific offset below matches the
    /// current gun.
    /// </summary>
    public Vector3 transPosition;
    public GameObject crosshair;
    public GameObject reloadController;
    /// <summary>
    /// Set on the frame a reload is requested and cleared in that same `Update` after the reload
    /// has been triggered.
    /// </summary>
    public bool checkReload;
    public bool  pressed {get; set;}
    /// <summary>
    /// Set from outside to ask for a reload; `Update` consumes it, so each request triggers the
    /// reload once.
    /// </summary>
    public bool  reloadCalled {get; set;}
    public GameObject rayCast;
    public Movement movement;
    
    void Start()
    {
        // Start in the hip pose with no reload pending.
        pressed = false;
        reloadCalled = false;
    }

    void Update()
    {
        // Only desktop reads the mouse button here; other devices change the aiming state only
        // through `ButtonPressed`.
        if(SystemInfo.deviceType == DeviceType.Desktop)
        {    
            // `GetButtonUp` is true only on the frame of release, so holding the button flips
            // `pressed` once, not every frame.
            if(Input.GetButtonUp("Fire2"))
            {
                // With `WeaponNo` 1 the toggle always happens, whatever `unlockedGunsNo` holds.
                if(rayCast.GetComponent<Raycast>().WeaponNo == 1)
                {
                    if(pressed)
                        pressed = false;
                    else
                        pressed = true;
                        
                }
                else
                {
                    // For other weapons, the toggle is ignored when `unlockedGunsNo` is 8 or 6,
                    // and `pressed` keeps its previous value.
                    if(rayCast.GetComponent<Raycast>().unlockedGunsNo != 8 && rayCast.GetComponent<Raycast>().unlockedGunsNo != 6)
                    {
                        if(pressed == true)
                            pressed = false;
                        else
                            pressed = true;
                    }
                }
            }
        }
        
        // Both flags are cleared within this one frame, so `Movement.Reload` runs exactly once per
        // request.
        if(reloadCalled == true)
        {
            reloadCalled = false;
            checkReload = true;
        }
        
        if(checkReload == true)
        {
            // `ReloadPressed` on `Raycast` is set before `Reload` is called, so it is already true
            // when the reload starts.
            rayCast.transform.GetComponent<Raycast>().ReloadPressed = true;
            reloadController.transform.GetComponent<Movement>().Reload();
            checkReload = false;
        }
    }
    
    /// <summary>
    /// The easing runs at the fixed timestep, so the approach rate per second does not depend on
    /// the render frame rate.
    /// </summary>
    void FixedUpdate()
    {
        IronSightController();
    }
    
    /// <summary>
    /// Picks a target field of view and `player` position, then moves partway there with `Lerp`, so
    /// repeated calls converge instead of snapping. For example, a field of view of 35 aiming at 25
    /// with t 0.1 goes to 34, then 33.1, then 32.19. `rayCast` position, its first child's
    /// visibility and the crosshair are set directly, not eased.
    /// </summary>
    public void IronSightController()
    {
        // While reloading, nothing here runs, so the camera, `player`, `rayCast` and crosshair
        // stay as last set until the reload ends.
        if(!reloadController.transform.GetComponent<Movement>().Reloading)
        {
            if(pressed == true)
            {
                // A missing preference reads as 0.
                int attachment = PlayerPrefs.GetInt("WeaponAttachment", 0);
                
                // Gun 10 ignores the stored attachment and always takes the attachment-0 branch.
                if(rayCast.GetComponent<Raycast>().unlockedGunsNo == 10)
                {
                    attachment = 0;
                }
                
                // `WeaponNo` 1 skips all attachment and gun checks and uses the generic aim pose
                // in the final else.
                if(rayCast.GetComponent<Raycast>().WeaponNo != 1)
                {
                    // Attachment 1 aims at field of view 25, with a hand-tuned `player` offset for
                    // each gun listed below.
                    if(attachment == 1)
                    {
                        if(rayCast.GetComponent<Raycast>().unlockedGunsNo == 2)
                        {
                            Camera.main.fieldOfView = Mathf.Lerp(Camera.main.fieldOfView, 25, 0.1f);
                            player.localPosition = Vector3.Lerp(player.localPosition, new Vector3(-0.1595f, 0.049f, -0.12f), 0.25f);
                            // While aiming, `rayCast` shifts to x 0.21; the hip branch puts x back
                            // to 0. Its first child and the crosshair are hidden for as long as
                            // the aim is held.
                            rayCast.transform.localPosition = new Vector3(0.21f, 0, 0.842f);
                            rayCast.transform.GetChild(0).gameObject.SetActive(false);
                           crosshair.SetActive(false);
                        }
                        else if(rayCast.GetComponent<Raycast>().unlockedGunsNo == 3)
                        {
                            Camera.main.fieldOfView = Mathf.Lerp(Camera.main.fieldOfView, 25, 0.1f);
                            player.localPosition = Vector3.Lerp(player.localPosition, new Vector3(-0.1592f, 0.051f, -0.12f), 0.25f);
                            rayCast.transform.localPosition = new Vector3(0.21f, 0, 0.842f);
                            rayCast.transform.GetChild(0).gameObject.SetActive(false);
                           crosshair.SetActive(false);
                        }
                        else if(rayCast.GetComponent<Raycast>().unlockedGunsNo == 4)
                        {
                            Camera.main.fieldOfView = Mathf.Lerp(Camera.main.fieldOfView, 25, 0.1f);
                            player.localPosition = Vector3.Lerp(player.localPosition, new Vector3(-0.1605f, 0.045f, -0.12f), 0.25f);
                            rayCast.transform.localPosition = new Vector3(0.21f, 0, 0.842f);
                            rayCast.transform.GetChild(0).gameObject.SetActive(false);
                           crosshair.SetActive(false);
                        }
                        else if(rayCast.GetComponent<Raycast>().unlockedGunsNo == 5)
                        {
                            Camera.main.fieldOfView = Mathf.Lerp(Camera.main.fieldOfView, 25, 0.1f);
                            player.localPosition = Vector3.Lerp(player.localPosition, new Vector3(-0.1592f, 0.0495f, -0.12f), 0.25f);
                            rayCast.transform.localPosition = new Vector3(0.21f, 0, 0.842f);
                            rayCast.transform.GetChild(0).gameObject.SetActive(false);
                           crosshair.SetActive(false);
                        }
                        else if(rayCast.GetComponent<Raycast>().unlockedGunsNo == 7)
                        {
                            Camera.main.fieldOfView = Mathf.Lerp(Camera.main.fieldOfView, 25, 0.1f);
                            player.localPosition = Vector3.Lerp(player.localPosition, new Vector3(-0.1592f, 0.051f, -0.12f), 0.25f);
                            rayCast.transform.localPosition = new Vector3(0.21f, 0, 0.842f);
                            rayCast.transform.GetChild(0).gameObject.SetActive(false);
                           crosshair.SetActive(false);
                        }
                        else if(rayCast.GetComponent<Raycast>().unlockedGunsNo == 9)
                        {
                            Camera.main.fieldOfView = Mathf.Lerp(Camera.main.fieldOfView, 25, 0.1f);
                            player.localPosition = Vector3.Lerp(player.localPosition, new Vector3(-0.1592f, 0.048f, -0.12f), 0.25f);
                            rayCast.transform.localPosition = new Vector3(0.21f, 0, 0.842f);
                            rayCast.transform.GetChild(0).gameObject.SetActive(false);
                           crosshair.SetActive(false);
                        }
                        else
                        {
                             // Guns without their own offset use `transPosition` with field of
                             // view 25.
                             Camera.main.fieldOfView = Mathf.Lerp(Camera.main.fieldOfView, 25, 0.1f);
                            player.localPosition = Vector3.Lerp(player.localPosition, transPosition, 0.25f);
                            rayCast.transform.localPosition = new Vector3(0.21f, 0, 0.842f);
                            rayCast.transform.GetChild(0).gameObject.SetActive(false);
                           crosshair.SetActive(false);
                        }
                    }
                    else if(attachment == 0)
                    {
                        // This branch is reached for gun 10 through the override above. It zooms
                        // harder and faster: field of view toward 5 with t 0.25, so 35 becomes
                        // 27.5 and then 21.875. `player` moves half the remaining distance each
                        // step.
                        if(rayCast.GetComponent<Raycast>().unlockedGunsNo == 10 && rayCast.GetComponent<Raycast>().WeaponNo != 1)
                        {
                           Camera.main.fieldOfView = Mathf.Lerp(Camera.main.fieldOfView, 5, 0.25f);
                            player.localPosition = Vector3.Lerp(player.localPosition, new Vector3(-0.1595f, 0.058f, -0.12f), 0.5f);
                            rayCast.transform.localPosition = new Vector3(0.21f, 0, 0.842f);
                            rayCast.transform.GetChild(0).gameObject.SetActive(false);
                           crosshair.SetActive(false);
                        }
                        else
                        {
                            // Any other gun with attachment 0 uses the generic aim: field of view
                            // 25 and `transPosition`.
                            Camera.main.fieldOfView = Mathf.Lerp(Camera.main.fieldOfView, 25, 0.1f);
                            player.localPosition = Vector3.Lerp(player.localPosition, transPosition, 0.25f);
                            rayCast.transform.localPosition = new Vector3(0.21f, 0, 0.842f);
                            rayCast.transform.GetChild(0).gameObject.SetActive(false);
                           crosshair.SetActive(false);
                        }
                    }
                    else
                    {
                        // Any attachment value other than 0 or 1 lands here. It aims at field of
                        // view 15, with its own offsets for each gun.
                        if(rayCast.GetComponent<Raycast>().unlockedGunsNo == 2)
                        {
                            Camera.main.fieldOfView = Mathf.Lerp(Camera.main.fieldOfView, 15, 0.1f);
                            player.localPosition = Vector3.Lerp(player.localPosition, new Vector3(-0.1600f, 0.036f, -0.12f), 0.25f);
                            rayCast.transform.localPosition = new Vector3(0.21f, 0, 0.842f);
                            rayCast.transform.GetChild(0).gameObject.SetActive(false);
                           crosshair.SetActive(false);
                        }
                        else if(rayCast.GetComponent<Raycast>().unlockedGunsNo == 3)
                        {
                            Camera.main.fieldOfView = Mathf.Lerp(Camera.main.fieldOfView, 15, 0.1f);
                            player.localPosition = Vector3.Lerp(player.localPosition, new Vector3(-0.1600f, 0.0415f, -0.12f), 0.25f);
                            rayCast.transform.localPosition = new Vector3(0.21f, 0, 0.842f);
                            rayCast.transform.GetChild(0).gameObject.SetActive(false);
                           crosshair.SetActive(false);
                        }
                        else if(rayCast.GetComponent<Raycast>().unlockedGunsNo == 4)
                        {
                            Camera.main.fieldOfView = Mathf.Lerp(Camera.main.fieldOfView, 15, 0.1f);
                             player.localPosition = Vector3.Lerp(player.localPosition, new Vector3(-0.1600f, 0.036f, -0.12f), 0.25f);
                            rayCast.transform.localPosition = new Vector3(0.21f, 0, 0.842f);
                            rayCast.transform.GetChild(0).gameObject.SetActive(false);
                           crosshair.SetActive(false);
                        }
                        else if(rayCast.GetComponent<Raycast>().unlockedGunsNo == 5)
                        {
                            Camera.main.fieldOfView = Mathf.Lerp(Camera.main.fieldOfView, 15, 0.1f);
                            player.localPosition = Vector3.Lerp(player.localPosition, new Vector3(-0.1593f, 0.042f, -0.12f), 0.25f);
                            rayCast.transform.localPosition = new Vector3(0.21f, 0, 0.842f);
                            rayCast.transform.GetChild(0).gameObject.SetActive(false);
                           crosshair.SetActive(false);
                        }
                        else if(rayCast.GetComponent<Raycast>().unlockedGunsNo == 7)
                        {
                            Camera.main.fieldOfView = Mathf.Lerp(Camera.main.fieldOfView, 15, 0.1f);
                            player.localPosition = Vector3.Lerp(player.localPosition, new Vector3(-0.1590f, 0.042f, -0.12f), 0.25f);
                            rayCast.transform.localPosition = new Vector3(0.21f, 0, 0.842f);
                            rayCast.transform.GetChild(0).gameObject.SetActive(false);
                           crosshair.SetActive(false);
                        }
                        else if(rayCast.GetComponent<Raycast>().unlockedGunsNo == 9)
                        {
                            Camera.main.fieldOfView = Mathf.Lerp(Camera.main.fieldOfView, 15, 0.1f);
                            player.localPosition = Vector3.Lerp(player.localPosition, new Vector3(-0.1593f, 0.042f, -0.12f), 0.25f);
                            rayCast.transform.localPosition = new Vector3(0.21f, 0, 0.842f);
                            rayCast.transform.GetChild(0).gameObject.SetActive(false);
                           crosshair.SetActive(false);
                        }
                        else
                        {
                             // Unlisted guns fall back to field of view 25 and `transPosition`,
                             // the same as attachment 0.
                             Camera.main.fieldOfView = Mathf.Lerp(Camera.main.fieldOfView, 25, 0.1f);
                            player.localPosition = Vector3.Lerp(player.localPosition, transPosition, 0.25f);
                            rayCast.transform.localPosition = new Vector3(0.21f, 0, 0.842f);
                            rayCast.transform.GetChild(0).gameObject.SetActive(false);
                           crosshair.SetActive(false);
                        }
                    }
                }
                else
                {
                    // Generic aim for `WeaponNo` 1.
                    Camera.main.fieldOfView = Mathf.Lerp(Camera.main.fieldOfView, 25, 0.1f);
                    player.localPosition = Vector3.Lerp(player.localPosition, transPosition, 0.25f);
                    rayCast.transform.localPosition = new Vector3(0.21f, 0, 0.842f);
                    rayCast.transform.GetChild(0).gameObject.SetActive(false);
                   crosshair.SetActive(false);
                }
            }
            else if(pressed == false)
            {
                // Hip pose: the field of view eases back toward 35, for example 25 to 26 to 26.9,
                // and `player` eases toward its parent origin.
                Camera.main.fieldOfView = Mathf.Lerp(Camera.main.fieldOfView, 35, 0.1f);
                player.localPosition = Vector3.Lerp(player.localPosition, Vector3.zero, 0.25f);
                // Clears the 0.21 x shift applied while aiming, and shows the first child again.
                rayCast.transform.localPosition = new Vector3(0, 0, 0.842f);
                rayCast.transform.GetChild(0).gameObject.SetActive(true);
                
                // The crosshair is shown only when `Movement` is not reloading.
                if(!reloadController.transform.GetComponent<Movement>().Reloading)
                {
                     crosshair.SetActive(true);
                }
                else
                {
                    crosshair.SetActive(false);
                }
    
            }
        }
    }
    
    /// <summary>
    /// Entry point for a UI control or other caller to toggle aiming. It follows the same
    /// `WeaponNo` and `unlockedGunsNo` rules as the Fire2 path in `Update`, but is not limited to
    /// desktop.
    /// </summary>
    public void ButtonPressed()
    {
        if(rayCast.GetComponent<Raycast>().WeaponNo == 1)
        {
                    if(pressed)
                        pressed = false;
                    else
                        pressed = true;
                        
        }
        else
        {
            if(rayCast.GetComponent<Raycast>().unlockedGunsNo != 8 && rayCast.GetComponent<Raycast>().unlockedGunsNo != 6)
            {
                if(pressed == true)
                    pressed = false;
                else
                    pressed = true;
            }
        }
    }
}

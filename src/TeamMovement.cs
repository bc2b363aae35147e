/*
 * Moves and turns the team and gathers the input that players read. GatherPlayerInputs packs
 * keyboard axes, a left-mouse aim direction taken from the screen centre, and button presses into
 * one tuple; PlayerControl and PlayerShooting call it on "Team" every frame. Update toggles trench
 * mode and camera zoom together, moves the CharacterController camera-relative outside the trench,
 * and starts 45-degree turn coroutines. The _teamRotating and _cameraZooming flags stop a second
 * coroutine of each kind while one runs.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using Cinemachine;

public class TeamMovement : MonoBehaviour
{
    [SerializeField]
    private float _controllerDeadSpace = 0.2f;

    public CharacterController controller;
    public Transform cam;

    public float _speed = 6f;

    public float _turnSmoothTime = 0.5f;
    private float _turnSmoothVelocity;

    public bool _inTrench = false;

    private bool _teamRotating = false;

    private bool _cameraZooming = false;
    private bool _cameraZoomedIn = true;

    // Start is called before the first frame update
    void Start()
    {
        // The gathered values are discarded here.
        var (_horizontal, _vertical, _rHorizontal, _rVertical, _isMoving, _isAiming, _rotateRight, _otherInputs) = GatherPlayerInputs();

    }

    // Update is called once per frame
    private void Update()
    {
        var (_horizontal, _vertical, _rHorizontal, _rVertical, _isMoving, _isAiming, _rotateRight, _otherInputs) = GatherPlayerInputs();

        // Item2 is the InTrench press. A press during a zoom is ignored for both actions, which
        // keeps _inTrench and _cameraZoomedIn toggling in step.
        if(_otherInputs.Item2 && !_cameraZooming){
            EnterExitTrench();
            // Orthographic size is lerped between 14 and 20 over 0.5 s, in the direction chosen by
            // _cameraZoomedIn.
            StartCoroutine(ZoomOutCamera(14, 20, 0.5f));
        } 
        
        if(!_inTrench)
            MoveTeam(_horizontal, _vertical); 


        if(_rotateRight){
            float angle = 45;
            StartCoroutine(rotateObject(angle, 0.5f));
        }
        // Item1 is the RotateLeft press. If both rotate buttons are pressed in one frame, the
        // right turn starts first and sets _teamRotating, so the left coroutine exits.
        if(_otherInputs.Item1){
            float angle = -45;
            StartCoroutine(rotateObject(angle, 0.5f));
        }

    }

    private IEnumerator rotateObject(float _fixedRotation, float duration)
    {
        if (_teamRotating)
        {
            yield break;
        }
        _teamRotating = true;

        Quaternion currentRot = this.transform.rotation;
        // The target is the current heading plus the fixed step, so repeated presses accumulate
        // 45-degree turns.
        float newRotFloat = Mathf.Atan2(this.transform.forward.x, this.transform.forward.z)*Mathf.Rad2Deg + _fixedRotation;
        Quaternion newRot = Quaternion.Euler(0f, newRotFloat, 0f);
        float counter = 0f;
        while (counter < duration)
        {
            counter += Time.deltaTime;
            // The last step's t can exceed 1. Quaternion.Lerp clamps it, so the turn ends exactly
            // at newRot.
            transform.rotation = Quaternion.Lerp(currentRot, newRot, counter / duration);
            yield return null;
        }
        _teamRotating = false;
    }
    #region Movement
    /// <summary>
    /// Layout: (horizontal, vertical, mouse x, mouse z, isMoving, isAiming, rotateRight,
    /// (rotateLeft, inTrench, mouseDirect)).
    /// </summary>
    public (float, float, float, float, bool, bool, bool, (bool, bool, Vector3)) GatherPlayerInputs(){
        var mouseDirect = new Vector3(0f, 0f, 0f);

        Vector3 mousePos;
        if (Input.GetKey(KeyCode.Mouse0)){
            mousePos = Input.mousePosition;
            // The offset from screen centre is normalized to unit length. For example, the cursor
            // 100 px right and 100 px up gives (0.707, 0, 0.707), and the exact centre gives zero.
            mouseDirect = new Vector3(mousePos.x - Screen.width / 2, 0f, mousePos.y - Screen.height / 2).normalized;            
        }

        float mouseHorizontal = mouseDirect.x;
        float mouseVertical = mouseDirect.z;

        float horizontal = Input.GetAxisRaw("Horizontal");
        float vertical = Input.GetAxisRaw("Vertical");

        bool isMoving = false;
        bool isAiming = false;

        // A unit vector in x/z always has one component of at least 0.707. Both flags are
        // therefore true whenever the button is held off-centre.
        if(Mathf.Abs(mouseHorizontal) > 0.2f || Mathf.Abs(mouseVertical) > 0.2f){
            isMoving = true;
            isAiming = true;
        }

        
        bool rotateRight = Input.GetButtonDown("RotateRight");
        bool rotateLeft = Input.GetButtonDown("RotateLeft");
        bool inTrench = Input.GetButtonDown("InTrench");

        return(horizontal, vertical, mouseHorizontal, mouseVertical, isMoving, isAiming, rotateRight, (rotateLeft, inTrench, mouseDirect));
    }
    public void MoveTeam(float _horizontal, float _vertical){

        if (Mathf.Abs(_horizontal) >= _controllerDeadSpace || Mathf.Abs(_vertical) >= _controllerDeadSpace)
        {
            // Normalizing keeps diagonal input from moving faster than straight input.
            Vector3 direction = new Vector3 (_horizontal, 0f, _vertical).normalized;
            var targetAngle = Mathf.Atan2(direction.x, direction.z)*Mathf.Rad2Deg + cam.eulerAngles.y;
            // Input (1, 0) with camera yaw 90 gives target 180, which is movement along world -z.
            Vector3 moveDir = Quaternion.Euler(0f, targetAngle, 0f) * Vector3.forward;
            controller.Move(moveDir.normalized * _speed * Time.deltaTime);

        } 
    } 
    /// <summary>
    /// Turns instantly by 45 degrees from the current heading. Right wins when both flags are set.
    /// </summary>
    public void RotateTeam(bool _rotateRight, bool _rotateLeft){
        // It's horrible, but Euler angles and quaternions are horrible to work with

        if (_rotateRight)
        {
            float targetAngle = Mathf.Atan2(this.transform.forward.x, this.transform.forward.z)*Mathf.Rad2Deg + 45;
            this.transform.rotation = Quaternion.Euler(0f, targetAngle, 0f);
        }

        else if (_rotateLeft)
        {
            float targetAngle = Mathf.Atan2(this.transform.forward.x, this.transform.forward.z)*Mathf.Rad2Deg - 45;
            this.transform.rotation = Quaternion.Euler(0f, targetAngle, 0f);
        }
    }
    /// <summary>
    /// Entering the trench adds 10 to the bullet strength slider and shows TrenchShield; leaving
    /// undoes both. Slider.value is clamped to its range, so near a limit one step can be cut short
    /// while the other is applied in full.
    /// </summary>
    public void EnterExitTrench(){
        _inTrench = !_inTrench;
        if(_inTrench){
            var bulletStrengthSlider = GameObject.Find("BulletStrengthSlider").GetComponent<Slider>();
            bulletStrengthSlider.value += 10;
            var trenchShield = GameObject.Find("TrenchShield").GetComponent<MeshRenderer>();
            trenchShield.enabled = true;
        }
            
        else if(!_inTrench){
            var bulletStrengthSlider = GameObject.Find("BulletStrengthSlider").GetComponent<Slider>();
            bulletStrengthSlider.value -= 10;
            var trenchShield = GameObject.Find("TrenchShield").GetComponent<MeshRenderer>();
            trenchShield.enabled = false;
        }
            
    }
    private IEnumerator ZoomOutCamera(float zoomInDistance, float zoomOutDistance, float duration){
        // The camera object is looked up before the guard, on every call.
        GameObject WirtualnaKamera = GameObject.Find("MainCineMachine");

        if(_cameraZooming)
        {
            yield break;
        }
        _cameraZooming = true;

        float counter = 0f;

        if(_cameraZoomedIn){
            while(counter < duration)
            {
                counter += Time.deltaTime;
                WirtualnaKamera.GetComponent<CinemachineVirtualCamera>().m_Lens.OrthographicSize = Mathf.Lerp(zoomInDistance, zoomOutDistance, counter/duration);
                yield return null;
            }
        }
        else if(!_cameraZoomedIn){
            while(counter < duration)
            {
                counter += Time.deltaTime;
                WirtualnaKamera.GetComponent<CinemachineVirtualCamera>().m_Lens.OrthographicSize = Mathf.Lerp(zoomOutDistance, zoomInDistance, counter/duration);
                yield return null;
            }
        }


        // The state flips only after the lerp completes, so the next call runs in the other
        // direction.
        _cameraZoomedIn = !_cameraZoomedIn;
        _cameraZooming = false;
    }

    #endregion  
}

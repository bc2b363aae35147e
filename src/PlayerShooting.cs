/*
 * Fires bullets while the state that PlayerControl builds from the team input contains FrontFiring
 * or BackFiring, at most about once per 0.2 s. Before each shot, AutoAim fans rays out on both
 * sides of the player's forward, looking for layer 9 within 20 units, and snaps the player toward
 * the first ray that hits. A BulletPrefab copy is then spawned just ahead at height 1.2 and given
 * speed, forward direction and the value of the "BulletStrengthSlider" UI slider. TeamMovement
 * raises and lowers that slider when entering and leaving the trench.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerShooting : MonoBehaviour
{
    public GameObject BulletPrefab;
    [SerializeField]
    private float _bulletSpeed;

    public float _autoAimStrength = 0.07f;

    private bool _backLinePlayer;
    private float lastShot = 0f;
    // Start is called before the first frame update
    void Start()
    {
        // Copied once in Start. Later changes to PlayerControl._backLinePlayer are not seen here.
        _backLinePlayer = GetComponent<PlayerControl>()._backLinePlayer;
    }

    // Update is called once per frame
    void Update()
    {
        var playerControl =  GetComponent<PlayerControl>();

        var (_horizontal, _vertical, _rHorizontal, _rVertical, _isMoving, _isAiming, _rotateRight, _otherInputs) =
        GameObject.Find("Team").GetComponent<TeamMovement>().GatherPlayerInputs();
        // Builds the same state that PlayerControl's own Update builds, so the Animator bools are
        // set a second time each frame from the same inputs.
        var playerState = playerControl.RegisterPlayerState(_horizontal, _vertical, _rHorizontal, _rVertical, _isMoving, _isAiming);

        var playerVisionCone = playerControl._playerVisionCone;


        if(playerControl.CheckIfYouCanShoot(playerState, _rHorizontal, _rVertical, playerVisionCone))   
        {
            if(playerState.Contains("FrontFiring") || playerState.Contains("BackFiring"))
            {
                // lastShot advances only while firing, and it is reset and then advanced in the
                // same frame as a shot. At 60 fps a shot needs 13 more frames (13 × 0.0167 ≈ 0.217
                // s), about 4.6 shots a second.
                if(lastShot > 0.2f)
                {
                    PlayerShoot(_rHorizontal, _rVertical, _backLinePlayer, playerState);
                    lastShot = 0f;
                }
                lastShot+= Time.deltaTime;
            }
        } 
        
    }

    public void PlayerShoot(float _rHorizontal, float _rVertical, bool _backLinePlayer, List<string> PlayerStates){

        // Strength comes from the UI slider at the moment of each shot. It is found by name each
        // time.
        float _bulletStrength = GameObject.Find("BulletStrengthSlider").GetComponent<Slider>().value;


        
        if(!_backLinePlayer && PlayerStates.Contains("FrontFiring") || _backLinePlayer && PlayerStates.Contains("BackFiring"))
        {
        
            // AutoAim may rotate this transform, so the forward read on the next line is the
            // corrected aim.
            AutoAim(_rHorizontal, _rVertical);
            Vector3 bulletDirection = this.transform.forward;
            // The bullet appears at the player's x/z plus forward's x/z, one unit ahead for a
            // level forward, at fixed height 1.2.
            Vector3 bulletPosition = new Vector3(this.transform.position.x + bulletDirection.x, 1.2f, this.transform.position.z+bulletDirection.z);
            GameObject _bulletObject = Instantiate(BulletPrefab, bulletPosition, Quaternion.identity);
            // These fields are set right after Instantiate. The bullet's first Update and
            // FixedUpdate run later, so it never moves with default values.
            _bulletObject.GetComponent<BulletBehaviour>()._BulletSpeed = _bulletSpeed;
            _bulletObject.GetComponent<BulletBehaviour>()._BulletDirection = bulletDirection;
            _bulletObject.GetComponent<BulletBehaviour>()._bulletStrength = _bulletStrength;
        }

    }

    /// <summary>
    /// Searches for a target by widening pairs of rays. Each miss also rotates the player to the
    /// aim direction.
    /// </summary>
    public void AutoAim(float _rHorizontal, float _rVertical)
    {
        
        // Starts as the raw aim input. It feeds the miss branch's camera-relative rotation.
        var playerRotation = new Vector3(_rHorizontal, 0f, _rVertical);
        Vector3 playerPosition = new Vector3(this.transform.position.x, 0.2f, this.transform.position.z);
        Debug.DrawRay(playerPosition, this.transform.forward * 20);


        List<Vector3> rayDirections = new List<Vector3>();

        // Six steps with offsets of i × _autoAimStrength, so 0 to 0.35 at the default 0.07. At i =
        // 0 both rays equal forward.
        for (int i = 0; i < 6; i++){

            RaycastHit hit;
            Vector3 autoAimVectorLeft;


            Ray playerVisionLeft;

            Vector3 autoAimVectorRight;
            Ray playerVisionRight;


            // Offsets are chosen by quadrant so both rays swing sideways. For forward (0.707, 0,
            // 0.707) with i = 2, left is (0.847, 0, 0.567) at yaw about 56 and right is (0.567, 0,
            // 0.847) at about 34, against forward's 45.
            if(this.transform.forward.x > 0 && this.transform.forward.z > 0 || this.transform.forward.x < 0 && this.transform.forward.z < 0){
                autoAimVectorLeft = new Vector3(this.transform.forward.x + _autoAimStrength * i, 0f, this.transform.forward.z - _autoAimStrength * i);
                playerVisionLeft = new Ray(playerPosition, autoAimVectorLeft);

                autoAimVectorRight = new Vector3(this.transform.forward.x - _autoAimStrength * i, 0f, this.transform.forward.z + _autoAimStrength * i);
                playerVisionRight = new Ray(playerPosition, autoAimVectorRight);

                rayDirections.Add(autoAimVectorRight.normalized);
                rayDirections.Add(autoAimVectorLeft.normalized);

            }
            else{
                autoAimVectorLeft = new Vector3(this.transform.forward.x + _autoAimStrength * i, 0f, this.transform.forward.z + _autoAimStrength * i);
                playerVisionLeft = new Ray(playerPosition, autoAimVectorLeft);

                autoAimVectorRight = new Vector3(this.transform.forward.x - _autoAimStrength * i, 0f, this.transform.forward.z - _autoAimStrength * i);
                playerVisionRight = new Ray(playerPosition, autoAimVectorRight);

                rayDirections.Add(autoAimVectorRight.normalized);
                rayDirections.Add(autoAimVectorLeft.normalized);

            }
            

            // The left ray is tested before the right one. The first hit on layer 9 within 20
            // units stops the loop, so the hit closest to forward wins.
            if(Physics.Raycast(playerVisionLeft, out hit, 20f, 1 <<9)){
                Debug.DrawRay(playerPosition, autoAimVectorLeft* 20, Color.red);
                playerRotation = autoAimVectorLeft.normalized;

                float _targetAngle = Mathf.Atan2(playerRotation.x, playerRotation.z)*Mathf.Rad2Deg;
                this.transform.rotation = Quaternion.Euler(0f, _targetAngle, 0f);
                break;
            }
            else if(Physics.Raycast(playerVisionRight, out hit, 20f, 1 <<9)){
                Debug.DrawRay(playerPosition, autoAimVectorRight* 20, Color.red);
                playerRotation = autoAimVectorRight.normalized;

                float _targetAngle = Mathf.Atan2(playerRotation.x, playerRotation.z)*Mathf.Rad2Deg;
                this.transform.rotation = Quaternion.Euler(0f, _targetAngle, 0f);
                break;
            }
            else{
                
                // On a miss the player turns to the aim input plus camera yaw. The next step then
                // reads the new forward, so from i = 1 the fan centers on the aim direction. Zero
                // input gives atan2(0, 0) = 0, which is the camera's yaw.
                Transform cameraT = Camera.main.transform;
                float _targetAngle = Mathf.Atan2(playerRotation.x, playerRotation.z)*Mathf.Rad2Deg + cameraT.eulerAngles.y;
                this.transform.rotation = Quaternion.Euler(0f, _targetAngle, 0f);
            }
        }
        
        // Draws every collected direction (two per step run, up to 12), red where it reaches layer
        // 9 within 20 units. These are debug lines only.
        foreach (Vector3 rayDirect in rayDirections) {

                Ray rayVisual = new Ray(playerPosition, rayDirect);
                RaycastHit hitVisual;

                if(Physics.Raycast(rayVisual, out hitVisual, 20f, 1 <<9)){
                    Debug.DrawRay(playerPosition, rayDirect * 20, Color.red);
                }
                else{
                    Debug.DrawRay(playerPosition, rayDirect * 20);
                }       
                
            }


    }

    public void UIChangeAutoAim(float _newAutoAimStrength){
        _autoAimStrength = _newAutoAimStrength;
        
    }
  
}

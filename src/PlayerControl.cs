/*
 * Each frame, reads the shared input tuple from TeamMovement on "Team" and turns it into a list of
 * state strings, setting the Animator's walking and firing bools along the way. It then turns the
 * player toward its movement direction. Front-line players fire on positive right vertical input
 * and back-line players on negative. Each line keeps its facing when moving toward the other side.
 * PlayerShooting calls RegisterPlayerState and CheckIfYouCanShoot with the same inputs, so the
 * state is rebuilt there too.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class PlayerControl : MonoBehaviour
{
    /// <summary>
    /// Axis values whose magnitude is below this count as no input for running and aiming.
    /// </summary>
    [SerializeField]
    private float _controllerDeadSpace = 0.2f;

    // Is it front or back line player. Needs to be set in the inspector
    public bool _backLinePlayer;

    // Direction in which a player faces
    public float _turnSmoothTime;
    /// <summary>
    /// The SmoothDampAngle velocity is shared by the movement turn and the aiming turn.
    /// </summary>
    private float _turnSmoothVelocity;

    /// <summary>
    /// Read by PlayerShooting and passed into CheckIfYouCanShoot.
    /// </summary>
    public float _playerVisionCone = 120f;



    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        
    //Import players state and inputs
    var (_horizontal, _vertical, _rHorizontal, _rVertical, _isMoving, _isAiming, _rotateRight, _otherInputs) =
        GameObject.Find("Team").GetComponent<TeamMovement>().GatherPlayerInputs();

        //Prepare player state for logic
        var playerState = RegisterPlayerState(_horizontal, _vertical, _rHorizontal, _rVertical, _isMoving, _isAiming);

        //Rotate
        WatchWhereYoureGoing(playerState, _horizontal, _vertical);
    }

    public List<string> RegisterPlayerState(
        float _horizontal,
        float _vertical,
        float _rHorizontal,
        float _rVertical,
        bool _isMoving,
        bool _isAiming
        )
    {
        // Several states can coexist. For example, a front-line player with move (1, 0) and aim
        // (0, 0.5) gets Running, Aiming and FrontFiring.
        List<string> playerStates = new List<string>();

        // Moving
        if (Mathf.Abs(_horizontal) >= _controllerDeadSpace || Mathf.Abs(_vertical) >= _controllerDeadSpace)
        {
            playerStates.Add("Running");
            Animator animator = GetComponent<Animator>();
            animator.SetBool("_playerWalkingForwards", true);
        }
        else{
            Animator animator = GetComponent<Animator>();
            animator.SetBool("_playerWalkingForwards", false);
        }

        // Aiming
        if (Mathf.Abs(_rHorizontal) >= _controllerDeadSpace || Mathf.Abs(_rVertical) >= _controllerDeadSpace){
            playerStates.Add("Aiming");
        }

        // Shooting
        if (_rVertical > 0 && !_backLinePlayer)
        {
            playerStates.Add("FrontFiring");
            Animator animator = GetComponent<Animator>();
            animator.SetBool("_playerFiring", true);
        }
        else
        {
            Animator animator = GetComponent<Animator>();
            animator.SetBool("_playerFiring", false);
        }
        // This check must follow the else branch above, which clears _playerFiring for every
        // back-line player. Placed before it, a back-line player's firing flag would be cleared
        // each frame.
        if (_rVertical < 0 && _backLinePlayer){
            playerStates.Add("BackFiring");
                        Animator animator = GetComponent<Animator>();
            animator.SetBool("_playerFiring", true);
        }
        // Idle
        if (playerStates.Count == 0)
        {
            playerStates.Add("Idle");
        }

        return playerStates;
    }
    public void WatchWhereYoureGoing(List<string> PlayerStates, float _horizontal, float _vertical)
    {
        


        // Movement steers facing only when not aiming, so aiming takes priority over walking
        // direction.
        if (PlayerStates.Contains("Running") && !PlayerStates.Contains("Aiming"))
        {

            var cameraT = Camera.main.transform;
            Vector3 direction = new Vector3 (_horizontal, 0f, _vertical);
            // Adding the camera's yaw makes input camera-relative. For example, (0, 1) with camera
            // yaw 45 gives a target of 45.
            var targetAngle = Mathf.Atan2(direction.x, direction.z)*Mathf.Rad2Deg + cameraT.eulerAngles.y;
            
            // A front-line player moving (0, -1) gets 180 + 180, which points along the camera's
            // forward, so it backs up instead of turning around. Back-line players get the mirror
            // case for positive vertical.
            if (_backLinePlayer && _vertical > 0){
                targetAngle += 180f;
            }
            if (!_backLinePlayer && _vertical < 0){
                targetAngle += 180f;
            }

            var smoothAngle = Mathf.SmoothDampAngle(this.transform.eulerAngles.y, targetAngle, ref _turnSmoothVelocity, _turnSmoothTime);

            transform.rotation = Quaternion.Euler(0f, smoothAngle, 0f);
        }
    }


    /// <summary>
    /// Faces the aim direction, camera-relative, only while aiming and firing for the player's own
    /// line. The rotation applied is targetAngle, so this turn is immediate.
    /// </summary>
    public void WatchWhereYoureAiming(List<string> PlayerStates, float _Rhorizontal, float _Rvertical)
    {
        
        if(PlayerStates.Contains("Aiming"))
        {
            if(PlayerStates.Contains("FrontFiring") && !_backLinePlayer ||PlayerStates.Contains("BackFiring") && _backLinePlayer){
                var cameraT = Camera.main.transform;
                Vector3 direction = new Vector3 (_Rhorizontal, 0f, _Rvertical);
                var targetAngle = Mathf.Atan2(direction.x, direction.z)*Mathf.Rad2Deg + cameraT.eulerAngles.y;
                var smoothAngle = Mathf.SmoothDampAngle(this.transform.eulerAngles.y, targetAngle, ref _turnSmoothVelocity, _turnSmoothTime);
                transform.rotation = Quaternion.Euler(0f, targetAngle, 0f);
            }
        }
    }

    /// <summary>
    /// canShoot starts true and no branch changes it, so the result is true. While aiming, the
    /// method casts a ray along the player's forward from height 0.2. Any layer-7 object within 20
    /// units gets its PlayerAnimation._playerDuck set, so it crouches.
    /// </summary>
    public bool CheckIfYouCanShoot(List<string> PlayerStates, float _Rhorizontal, float _Rvertical, float _playerVisionCone)
    {
        //Decides wheater a player can see duckied enemy on not.
        bool canShoot = true;
         
        if (PlayerStates.Contains("Aiming"))
        {
                Vector3 playerPosition = new Vector3(this.transform.position.x, 0.2f, this.transform.position.z);
                Ray playerVision = new Ray(playerPosition, this.transform.forward);
                Debug.DrawRay(playerPosition, this.transform.forward * 20);

                RaycastHit hit;
                if (Physics.Raycast(playerVision, out hit))
                {
    
                }
                // The mask 1 << 7 limits hits to layer 7. An object on that layer must carry
                // PlayerAnimation.
                if(Physics.Raycast(playerVision, out hit, 20f, 1 <<7)){
                    var playerHitSeen = hit.collider.gameObject.GetComponent<PlayerAnimation>();
                    playerHitSeen._playerDuck = true;
                }

        }
        return canShoot;

    }

}

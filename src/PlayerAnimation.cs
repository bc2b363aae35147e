/*
 * While _playerDuck is set (by PlayerControl.CheckIfYouCanShoot), squashes the object to 30%
 * height at a lowered local offset. After more than a second it clears the flag, restores position
 * and scale, and resets the timer. It runs in LateUpdate, after every Update has had its chance to
 * set the flag.
 */
using UnityEngine;

public class PlayerAnimation : MonoBehaviour
{
    private float _duckingTimer = 0;
    public bool _playerDuck = false;


    // Start is called before the first frame update
    void Start()
    {
    }


    private void LateUpdate() {
        if(_playerDuck){
            this.gameObject.transform.localPosition = new Vector3(0f,0.15f,0f);
            this.gameObject.transform.localScale = new Vector3(1f,0.3f,1f);
            _duckingTimer += Time.deltaTime;

            if(_duckingTimer > 1f){
                _playerDuck = false;
            }
        }
        else if(!_playerDuck){  
            this.gameObject.transform.localPosition = new Vector3(0f,0f,0f);
            this.gameObject.transform.localScale = new Vector3(1f,1f,1f);
            _duckingTimer = 0f;
        }
            
    }

}

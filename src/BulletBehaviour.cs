/*
 * Moves a spawned bullet along a fixed direction every physics step and removes it on any trigger
 * contact or after five seconds. PlayerShooting sets its speed, direction and strength right after
 * instantiating it. A trigger with an object on layer 9 passes the strength to that object's
 * HealthPoints.takeHit.
 */
using UnityEngine;

public class BulletBehaviour : MonoBehaviour
{
    public float _BulletSpeed;
    public Vector3 _BulletDirection;
    public float _bulletStrength;


    private float _BulletLifeTime = 5f;
    private float _timer = 0f;

    // Update is called once per frame
    void Update()
    {
        _timer += Time.deltaTime;
        if (_timer > _BulletLifeTime){
            Destroy(this.gameObject);
        }
    }
    private void FixedUpdate() {
        // Inside FixedUpdate, Unity's Time.deltaTime returns the fixed step. Distance per second
        // is therefore _BulletSpeed times the length of _BulletDirection, which is not normalized
        // here.
        this.gameObject.transform.position += _BulletDirection * _BulletSpeed * Time.deltaTime;
    }

    private void OnTriggerEnter(Collider other) {
        if(other.gameObject.layer == 9){
                        Debug.Log("HitEnemy");
            other.gameObject.GetComponent<HealthPoints>().takeHit(_bulletStrength);
        }
        Destroy(this.gameObject);

    }
}

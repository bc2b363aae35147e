/*
 * Tracks an enemy's health and drives an HP bar shader on its child named "Plane". takeHit lowers
 * health and shows the bar at full visibility. Update fades the bar between two and five seconds
 * after the last hit. Once health is zero or less, Update stops ZombieWalk and the NavMeshAgent,
 * sets the Animator's hpEmpty flag and destroys the object three seconds later.
 */
using UnityEngine;

public class HealthPoints : MonoBehaviour
{
    public float _HealthPoints;
    public float _MaxHealthPoints;

    private float _HPBar;

    private float _lastHitTimer = 0f;

    private float _deathTimer = 0f;

    private Animator animator;
    // Start is called before the first frame update
    void Start()
    {
        // Start overwrites any inspector value of _HealthPoints, so every enemy begins at
        // _MaxHealthPoints.
        _HealthPoints = _MaxHealthPoints;
        _HPBar = _HealthPoints / _MaxHealthPoints;
       }

    // Update is called once per frame
    void Update()
    {
        DestroyOnDeath();

        _lastHitTimer += Time.deltaTime;
        // The bar fades only in this window. After five seconds it keeps its last faded value
        // until the next takeHit resets the timer.
        if(_lastHitTimer > 2f && _lastHitTimer < 5f){
            FadeHPBar(_lastHitTimer);
        }
    }

    public void takeHit(float _hitStrength){
        _HealthPoints -= _hitStrength;
        // Renderer.material returns a per-object material instance, so each enemy's bar shows its
        // own percentage.
        var material = transform.Find("Plane").GetComponent<MeshRenderer>().material;
        _HPBar = _HealthPoints / _MaxHealthPoints;
        material.SetFloat("_HPPercentage",_HPBar);
        _lastHitTimer = 0f;
        material.SetFloat("_VisibilityPercentage", 1f);
        
    }

    public void DestroyOnDeath(){
        if(_HealthPoints <= 0){
            animator = GetComponent<Animator>();
            animator.SetBool("hpEmpty", true);
            GetComponent<ZombieWalk>().enabled = false;
            GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;

            // While dead, this branch runs every frame: the components are disabled again each
            // time and the timer grows until it passes 3 s.
            _deathTimer += Time.deltaTime;

            if(_deathTimer > 3f){
                Destroy(this.gameObject);
            }
        }
    }

    private void FadeHPBar(float _timer){
        var material = transform.Find("Plane").GetComponent<MeshRenderer>().material;

        // For example, 3.5 s after a hit gives 1 - 1.5/3 = 0.5. Just before 5 s the value nears 0.
        float _visibilityNumber = 1f - (_lastHitTimer - 2f)/3;
        material.SetFloat("_VisibilityPercentage",_visibilityNumber);
    }

    
}

/*
 * Keeps the team's health and drives the HP bar shader on this object's own renderer. Each frame,
 * every collider within 4 units on layer 9 is destroyed and costs 10 HP. The bar then fades
 * between 2 and 5 s after the last hit, following the same formula as HealthPoints.
 */
using UnityEngine;

public class Team_HP : MonoBehaviour
{
    public float _HP;

    public float _hpMax = 50f;

    private float _HPBar;

    private float _lastHitTimer = 0f;

    // Start is called before the first frame update
    void Start()
    {
        _HP = _hpMax;
        _HPBar = _HP / _hpMax;
    }

    // Update is called once per frame
    void Update()
    {
        DetectMeleeHit();

        _lastHitTimer += Time.deltaTime;
        if(_lastHitTimer > 2f && _lastHitTimer < 5f){
            FadeHPBar(_lastHitTimer);

        }
    }

    private void FadeHPBar(float _timer){
        var material = GetComponent<MeshRenderer>().material;

        // At 4 s after a hit this gives 1 - 2/3 ≈ 0.33.
        float _visibilityNumber = 1f - (_lastHitTimer - 2f)/3;
        material.SetFloat("_VisibilityPercentage",_visibilityNumber);
    }
    private void TeamTakesHit(float HitStrength){
        var material = GetComponent<MeshRenderer>().material;
        // There is no lower bound, so HP and the bar value can go below zero.
        _HP -= HitStrength;
        _HPBar = _HP / _hpMax;
        material.SetFloat("_HPPercentage",_HPBar);
        _lastHitTimer = 0f;
        material.SetFloat("_VisibilityPercentage", 1f);
    }

    private void DetectMeleeHit(){
        Collider[] _teamColliders = Physics.OverlapSphere(this.transform.position, 4);

        // Destroy takes effect at the end of the frame. An object with two layer-9 colliders in
        // range therefore costs 20 HP in one frame.
        foreach (var _coll in _teamColliders){
            if(_coll.gameObject.layer == 9){
                Destroy(_coll.gameObject);
                TeamTakesHit(10);
            }

        }
    }

    /// <summary>
    /// Resets current HP to the new maximum. The bar material keeps its old value until the next
    /// hit.
    /// </summary>
    public void UIChangeMaxHP(float newHPMax){
        _hpMax = newHPMax;
        _HP = newHPMax;
    }
}

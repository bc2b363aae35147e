/*
 * Spawns a copy of the given enemy prefab four units along world +z from this object. MouseScript
 * calls it on right-click.
 */
using UnityEngine;
using UnityEngine.AI;

public class Interaction : MonoBehaviour
{
    public void ConfirmTheScript(){
        Debug.Log("I've accessed Interaction script!");
    }

    public void SpawnEnemy(GameObject enemy, bool _staticEnemy){
        // The offset is in world space, so it ignores this object's rotation.
        Vector3 _zombieSpawnPosition = new Vector3(this.transform.position.x, this.transform.position.y, this.transform.position.z +4);


        if(!_staticEnemy)
            {Instantiate(enemy, _zombieSpawnPosition, Quaternion.identity);}
        else if (_staticEnemy){
            // For the static variant, the ZombieWalk and Animator found in the copy's children are
            // disabled so it stands still.
            GameObject _enemyObject = Instantiate(enemy, _zombieSpawnPosition, Quaternion.identity);
            _enemyObject.GetComponentInChildren<ZombieWalk>().enabled = false;
            _enemyObject.GetComponentInChildren<Animator>().enabled = false;
        }
    }
}

/*
 * Lowers myTransform by 3.5 units while its parent stands in a band just in front of the team as
 * seen from the main camera, and raises it back on leaving. Distances are measured on the x/z
 * plane only. The team-to-camera distance is computed once in Start, so the band stays fixed even
 * if the team or camera moves. imDown makes each shift apply once.
 */
using UnityEngine;

public class TeamViewOcclusion : MonoBehaviour
{
    private Transform kamera;
    private Transform team;

    private bool imDown = false;

    public float _teamDistanceFromCamera;
    public float _myDistanceFromCamera;
    public float _myDistanceFromTeam;

    public Transform myParentTransform;

    public Transform myTransform;

    

    // Start is called before the first frame update
    void Start()
    {
        kamera = GameObject.Find("Main Camera").GetComponent<Transform>();
        team = GameObject.Find("Team").GetComponent<Transform>();

        _teamDistanceFromCamera = CalculateTeamDistanceFromCamera(kamera, team);
    }

    // Update is called once per frame
    void Update()
    {
        _myDistanceFromCamera = CalculateMyDistanceFromCamera(kamera);
        _myDistanceFromTeam = CalculateMyDistanceFromTeam(team);

        // The band lies closer to the camera than the team but within 7 units of the team's
        // distance, and within 10 units of the team. With the team at 20, a parent at 15 that is 4
        // units from the team goes down.
        if(_myDistanceFromCamera < _teamDistanceFromCamera && _myDistanceFromCamera > _teamDistanceFromCamera - 7 && _myDistanceFromTeam < 10 && !imDown){
            myTransform.position = new Vector3(myTransform.position.x, myTransform.position.y - 3.5f, myTransform.position.z);
            imDown = true;
        }
        else if ((_myDistanceFromCamera > _teamDistanceFromCamera || _myDistanceFromCamera < _teamDistanceFromCamera - 7 || _myDistanceFromTeam > 10) && imDown){
            myTransform.position = new Vector3(myTransform.position.x, myTransform.position.y + 3.5f, myTransform.position.z);
            imDown = false;
        }

        
        
    }

    public float CalculateMyDistanceFromCamera(Transform kamera){
        // This is a horizontal distance; height differences are ignored.
        float _valueDistance = Mathf.Sqrt(Mathf.Pow(myParentTransform.position.x - kamera.position.x, 2) + Mathf.Pow(myParentTransform.position.z - kamera.position.z, 2));
        return _valueDistance;
    }

    public float CalculateTeamDistanceFromCamera(Transform kamera, Transform team){
        float _valueDistance = Mathf.Sqrt(Mathf.Pow(team.position.x - kamera.position.x, 2) + Mathf.Pow(team.position.z - kamera.position.z, 2));
        return _valueDistance;
    }

    public float CalculateMyDistanceFromTeam(Transform team){
        float _valueDistance = Mathf.Sqrt(Mathf.Pow(team.position.x - myParentTransform.position.x, 2) + Mathf.Pow(team.position.z - myParentTransform.position.z, 2));
        return _valueDistance;
    }
}

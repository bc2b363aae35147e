/*
 * On each right-click, casts a ray from the main camera through the cursor and writes the hit
 * object's name into the UI Text on "Selection_Name". If that name matches one of the two button
 * names, it asks that object's Interaction to spawn malyBozo, either moving or static.
 */
using UnityEngine;
using UnityEngine.UI;

public class MouseScript : MonoBehaviour
{
    public GameObject malyBozo;


    // Update is called once per frame
    void Update()
    {
        

        if (Input.GetKeyDown(KeyCode.Mouse1))
        {
            OnRightMouseButtonDown();
        }
    }

    void OnRightMouseButtonDown()
    {
        RaycastHit hit;
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        if (Physics.Raycast(ray, out hit)){
            Debug.Log("You selected the " + hit.transform.name);
            UINameDisplay(hit.transform.name);

            // Objects with these button names must carry Interaction, because the spawn calls
            // below use it without this null check.
            if(hit.transform.GetComponent<Interaction>() != null){
                hit.transform.GetComponent<Interaction>().ConfirmTheScript();
            }
            if(hit.transform.name == "malyGrubasButton"){
                hit.transform.GetComponent<Interaction>().SpawnEnemy(malyBozo,false);
            }
            if(hit.transform.name == "malyGrubasButtonStatic"){
                hit.transform.GetComponent<Interaction>().SpawnEnemy(malyBozo,true);
            }

        }
    }

    public void UINameDisplay(string objectName){
        string _stringObjectName = "Selected Object: " + objectName;
        // The label is looked up by name on every selection, so a scene object named
        // "Selection_Name" with a Text component must exist.
        Text _selectedName = GameObject.Find("Selection_Name").GetComponent<Text>();
        _selectedName.text = _stringObjectName;
    }
}

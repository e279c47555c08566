/*
 * Switches two groups of objects in opposite directions when a BoolSetter toggles, then re-lays
 * out the tables that hold them.
 */
using UnityEngine;
using System.Collections;

public class ToggleSelectorObjects : MonoBehaviour {
    public UITable table;
    public UITable variableTable;
    public BoolSetter setter;
    public GameObject[] onObjects;
    public GameObject[] offObjects;
    public void AddDelegates(){
        setter.onToggle = Toggled;
    }
    public void RemoveDelegates(){
        setter.onToggle = null;
    }
    void Toggled(bool b){
        SetState(b);
        // Toggling always repositions, unlike SetState, whose default skips it.
        StartCoroutine(RepositionAll());
    }
    public void SetState(bool b, bool doReposition=false){
        foreach(GameObject o in onObjects){
            o.SetActive(b);
        }
        foreach(GameObject o in offObjects){
            o.SetActive(!b);
        }
        if(doReposition && table != null){
            table.Reposition();
        }
    }
    IEnumerator RepositionAll(){
        if(table != null){
            table.Reposition();
        }
        // variableTable is repositioned one frame after table.
        yield return null;
        variableTable.Reposition();
    }
}

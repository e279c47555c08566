/*
 * Holds one group of UI objects tied to a set of disease types and switches them on or off
 * together. The IsActive setter stores the state and pushes it to every listed object, through
 * toggleStateManager when one is assigned, otherwise with SetActive. HasType and HasTypes copy the
 * diseaseType list into a hash set on first use.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class DiseaseObject
{
    public UIToggledObjectStates toggleStateManager;

    public List<Disease.EDiseaseType> diseaseType;
    public bool allTypes;

    public UISprite tabLine;
    //Game objects to toggle
    public List<GameObject> gameObjects;
    private HashSet<Disease.EDiseaseType> diseases;

    private bool isActive;

    public bool IsActive
    {
        get
        {
            return this.isActive;
        }
        set
        {
            this.isActive = value;
            foreach (GameObject current in this.gameObjects)
            {
                if (toggleStateManager != null)
                {
                    this.toggleStateManager.SetObjectState(current, this.isActive);
                }
                else
                {
                    current.SetActive(this.isActive);
                }
            }
        }
    }
    public void CreateHash()
    {
        // Built once; later changes to the diseaseType list are not seen by lookups.
        if (diseases != null)
            return;
        diseases = new HashSet<Disease.EDiseaseType>();
        foreach (var item in diseaseType)
            diseases.Add(item);
    }
    public bool HasType(Disease.EDiseaseType type)
    {
        CreateHash();
        return diseases.Contains(type);
    }
    public bool HasTypes(HashSet<Disease.EDiseaseType> types)
    {
        CreateHash();
        // Returns true on the first shared type; an empty set gives false.
        foreach (var item in types)
            if (diseases.Contains(item))
                return true;
        return false;
    }

    public void SetIsEndButton(bool isEnd)
    {
        this.tabLine.spriteName = ((!isEnd) ? "Tree_Sidebar_Middle" : "Tree_Sidebar_Last");
    }
}

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// logic for SideBar.
/// </summary>
public class CSideBar : CGameScreen
{

    // The diseaseObjects whose activity is based upon the disease types of the scenario
    public GameObject diseaseSection;

    // The diseaseObjects whose activity is based upon the world scenario 
    public GameObject worldSection;

    // The diseaseObjects whose activity is based upon the government scenario
    public GameObject governmentSection;

    // The diseaseObjects whose activity is based upon the events scenario
    public GameObject eventsSection;

    // The diseaseObjects whose activity is based on the scenario button
    public GameObject scenarioButton;

    // The UITable containing the government actions
    public UITable govactionsTable;

    // The UITable containing the sidebar
    public UITable SidebarTable;

    /// <summary>
    /// Entries left inactive by SetGovernmentSections are skipped when choosing which one draws the
    /// end button.
    /// </summary>
    public List<DiseaseObject> diseaseObjects;

    public static CSideBar instance;
    
    // Use this for initialization
    void Awake()
    {
        // Both Awake and Initialise set the static instance, so it is valid whichever of them runs
        // first.
        instance = this;
    }

    override public void Initialise()
    {
        instance = this;
    }

    /// <summary>
    /// Sets whether the world section is active.
    /// </summary>
    public void SetWorldActive(bool b)
    {
        SetActive(worldSection, b);
    }
    
    /// <summary>
    /// Sets whether the disease section is active.
    /// </summary>
    public void SetDiseaseActive(bool b)
    {
        SetActive(diseaseSection, b);
    }

    /// <summary>
    /// Sets whether the government section is active.
    /// </summary>
    public void SetGovernmentActive(bool active)
    {
        SetActive(governmentSection, active);
        if (active)
            SetGovernmentSections();
    }
    
    /// <summary>
    /// Sets whether a particular section is active.
    /// </summary>
    public void SetActive(GameObject section, bool active)
    {
        section.SetActive(active);
        // Showing or hiding a section changes the sidebar height, so the table must be laid out
        // again.
        SidebarTable.Reposition();
    }

    /// <summary>
    /// Sets whether the diseaseObjects are active.
    /// </summary>
    public void SetGovernmentSections()
    {
        HashSet<Disease.EDiseaseType> types = ScenarioCreatorAPI.Instance.ScenarioData.GetDiseaseTypes();
        // The first pass counts the active entries, so the second pass can tell which active entry
        // comes last.
        int num = 0;
        foreach (DiseaseObject t in diseaseObjects)
        {
            bool isActive = t.allTypes || t.HasTypes(types);
            t.IsActive = isActive;
            if (isActive)
                num++;
        }
        int count = 0;
        foreach (DiseaseObject t in diseaseObjects)
        {
            if (t.IsActive)
            {
                // Only the last active entry gets the end button. With three active entries, num
                // is 3 and only the one seen at count 2 is marked.
                t.SetIsEndButton(count == num - 1);
                count++;
            }
        }
        // The inner actions table is laid out before the outer sidebar table, because the
        // sidebar's layout depends on the height of the inner table.
        govactionsTable.Reposition();
        SidebarTable.Reposition();
    }

}

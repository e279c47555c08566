/*
 * Drives a disease editing screen. It shows the selected disease's name, icon and description,
 * copies that disease's field values into a table of variable setters, and for three disease types
 * builds extra ability panels inside the same table. SetDisease and UpdateUIFromLoadedDisease only
 * set m_flagUIUpdate. The next Update then unhooks every callback, reads the values back from the
 * currently selected disease, rebuilds the ability panels and hooks the callbacks again. The lists
 * variableSetters, aaContainers and aaVariables are the shared state that AddEventDelegates and
 * RemoveEventDelegates walk.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class CDiseaseScreen : BaseDiseaseScreen
{
    public UILabel diseaseName;
    public UILabel diseaseDescription;
    public UISprite diseaseIcon;
    public UIButton diseaseTemplateButton;

    public GameObject DiseaseVariables;

    public UIInput NexusMinInfectedLabel;
    public UIInput NexusBonusGeneLabel;

    /// <summary>
    /// Cleared by Update after one refresh, so several requests within a frame collapse into a
    /// single rebuild.
    /// </summary>
    bool m_flagUIUpdate = false;

    public AAPanel aaObject;
    List<AAPanel> aaContainers = new List<AAPanel>();
    List<VariableSetter> aaVariables = new List<VariableSetter>();
    private Disease.EDiseaseType aaType;

    public override void Initialise()
    {
        base.Initialise();
        variableSetters = new List<VariableSetter>();
        // Only direct children of the table are scanned, and children without a VariableSetter are
        // skipped, so the list follows the table's child order.
        for (int i = 0; i < variableTable.transform.childCount; i++)
        {
            var child = variableTable.transform.GetChild(i).gameObject;
            var obj = child.GetComponent<VariableSetter>();
            if (obj != null)
                variableSetters.Add(obj);
        }
        variableTable.repositionNow = true;
    }

    protected override void AddEventDelegates()
    {
        EventDelegate.Add(diseaseTemplateButton.onClick, SelectNewPlague);
        for (int i = 0; i < variableSetters.Count; ++i)
            variableSetters[i].AddCallbacks();
        for (int i = 0; i < aaVariables.Count; ++i)
            aaVariables[i].AddCallbacks();
        for (int i = 0; i < aaContainers.Count; ++i)
            aaContainers[i].AddCallbacks();
    }

    protected override void RemoveEventDelegates()
    {
        EventDelegate.Remove(diseaseTemplateButton.onClick, SelectNewPlague);
        for (int i = 0; i < variableSetters.Count; ++i)
            variableSetters[i].RemoveCallbacks();
        for (int i = 0; i < aaVariables.Count; ++i)
            aaVariables[i].RemoveCallbacks();
        for (int i = 0; i < aaContainers.Count; ++i)
            aaContainers[i].RemoveCallbacks();
    }

    protected override void UpdateUIFromLoadedDisease(Disease selected)
    {
        EnableDiseaseVariablesSubPanel();
        if (selected != null)
        {
            diseaseName.text = CLocalisationManager.GetText(CGameManager.GetDiseaseName(GetCurrentlySelectedDisease().diseaseType));
            InitialiseBindings(selected);
        }

        m_flagUIUpdate = true;

    }

    void SelectNewPlague()
    {
        //Open overlay
        CUIManager.instance.ShowOverlay("Disease_Select_Overlay");
    }

    void Update()
    {
        if (m_flagUIUpdate)
        {
            // Unhooking comes first because SetAAListContents destroys the old ability panels and
            // refills aaContainers and aaVariables. Removing afterwards would miss the old panels,
            // while adding afterwards reaches the new ones.
            RemoveEventDelegates();
            UpdateValuesFromData();
            AddEventDelegates();
            m_flagUIUpdate = false;
        }
    }
    public void SetDisease(Disease diseaseData)
    {
        InitialiseBindings(diseaseData);
        m_flagUIUpdate = true;
        UpdateUIFromLoadedDisease(diseaseData);
    }

    private void UpdateValuesFromData()
    {
        Disease disease = GetCurrentlySelectedDisease();
        var type = disease.diseaseType;
        var diseaseType = disease.GetType();
        for (var i = 0; i < variableSetters.Count; i++)
        {
            // Each setter names a disease field by string. Type.GetField with one argument finds
            // public fields only, and a name with no match leaves that setter unchanged.
            var fieldInfo = diseaseType.GetField(variableSetters[i].variable);
            if (fieldInfo == null)
                continue;
            variableSetters[i].SetState(fieldInfo.GetValue(disease));
        }
        diseaseName.text = CLocalisationManager.GetText(CGameManager.GetDiseaseName(type));
        diseaseIcon.spriteName = ScenarioCreatorAPI.Instance.GetDiseaseIcon(type);
        diseaseDescription.text = CLocalisationManager.GetText(ScenarioCreatorAPI.Instance.GetDiseaseDescription(type));
        SetAAListContents(disease);
    }

    void EnableDiseaseVariablesSubPanel()
    {
        DiseaseVariables.SetActive(true);
    }
    void DisableDiseaseVariablesSubPanel()
    {
        DiseaseVariables.SetActive(false);
    }

    void InitialiseBindings(Disease from)
    {
        for (int i = 0; i < variableSetters.Count; ++i)
        {
            variableSetters[i].Initialise(from);
        }
    }

    public void SetAAListContents(Disease disease)
    {
        // Unity's Destroy takes effect at the end of the frame, but the lists are cleared at once,
        // so later callback walks no longer see the old panels.
        for (int i = 0; i < aaContainers.Count; ++i)
            Destroy(aaContainers[i].gameObject);
        aaContainers.Clear();
        aaVariables.Clear();
        EAbilityType[] allowed;
        // Only NECROA, SIMIAN_FLU and VAMPIRE get ability panels, two or three each. For any other
        // type the old panels are removed and none are added.
        switch (disease.diseaseType)
        {
            case Disease.EDiseaseType.NECROA:
                allowed = new EAbilityType[2] { EAbilityType.reanimate, EAbilityType.zombie_horde };
                break;
            case Disease.EDiseaseType.SIMIAN_FLU:
                allowed = new EAbilityType[3] { EAbilityType.create_colony, EAbilityType.move, EAbilityType.rampage };
                break;
            case Disease.EDiseaseType.VAMPIRE:
                allowed = new EAbilityType[3] { EAbilityType.bloodrage, EAbilityType.vampiretravel, EAbilityType.castle };
                break;
            default:
                allowed = null;
                break;
        }
        if (allowed != null)
        {
            for (int i = 0; i < allowed.Length; i++)
            {
                ActiveAbility ability = ScenarioCreatorAPI.Instance.ActiveAbilities[allowed[i]];
                // The prefab copy is parented under variableTable, so ability panels are laid out
                // alongside the variable setters, and repositionNow afterwards asks the table to
                // lay everything out again.
                GameObject newButton = NGUITools.AddChild(variableTable.gameObject, aaObject.gameObject);
                AAPanel panel = newButton.GetComponent<AAPanel>();
                aaContainers.Add(panel);
                panel.Initialise(ability, variableTable);
                aaVariables.AddRange(panel.variables);
            }
        }
        variableTable.repositionNow = true;
    }
}

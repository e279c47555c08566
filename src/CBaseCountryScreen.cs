/*
 * Shared base for screens that pick a country from a toggle list or the minimap. Initialise
 * collects the minimap's country meshes. InitialiseUIFromData rebuilds one toggle per country,
 * named by its id, then either clears the selection or reapplies the stored one. Turning a toggle
 * on highlights the matching mesh and calls SelectCountry, which subclasses override. The chosen
 * country is held as an index into ScenarioCreatorAPI's Countries list, and CurrentCountry reads
 * it back.
 */
using System.Collections.Generic;
using UnityEngine;

public class CBaseCountryScreen : CSimpleBindingScreen
{
    public UITexture worldRenderTex;

    public MinimapView minimap;

    public GameObject lastSeletedMesh;
    public GameObject selectedMesh;

    public GameObject countryButtonPrefab;
    public UITable countryTable;
    public UIScrollView countryScrollView;
    public UIButton countryResetButton;

    public UIPlayTween minMaxTweener;

    public UILabel selectedCountryTitle;

    protected List<GameObject> countryMeshes = new List<GameObject>();
    protected List<GameObject> countryButtons = new List<GameObject>();

    protected bool countryListInitialised;

    protected Color origColour;

    protected int m_currentCountryIndex = -1;
    protected const int NONE_SELECTED = -1;

    /// <summary>
    /// Null while the index is NONE_SELECTED; otherwise the index must still be valid for the
    /// Countries list.
    /// </summary>
    public Country CurrentCountry { get { return m_currentCountryIndex == NONE_SELECTED ? null : ScenarioCreatorAPI.Instance.Countries[m_currentCountryIndex]; } }

    public override void Enter()
    {
        base.Enter();
    }

    public override void Initialise()
    {
        base.Initialise();

        minimap = MinimapView.instance;

        foreach (MeshRenderer mr in minimap.WorldCountries)
        {
            countryMeshes.Add(mr.gameObject);
        }

        minimap.renderTex = worldRenderTex;

        // Set rather than Add, so repeated calls leave a single handler. The table is laid out
        // again once the min/max tween finishes.
        EventDelegate.Set(minMaxTweener.onFinished, () => { countryTable.repositionNow = true; });
    }
    protected override void AddEventDelegates()
    {
        base.AddEventDelegates();

        // Only buttons that exist when this runs get the handler, so the list must be built before
        // events are added.
        foreach (GameObject go in countryButtons)
        {
            EventDelegate.Add(go.GetComponent<UIToggle>().onChange, OnCountrySelected);
        }

        EventDelegate.Add(countryResetButton.onClick, OnResetCountry);
    }

    protected override void RemoveEventDelegates()
    {
        base.RemoveEventDelegates();

        foreach (GameObject go in countryButtons)
        {
            EventDelegate.Remove(go.GetComponent<UIToggle>().onChange, OnCountrySelected);
        }

        EventDelegate.Remove(countryResetButton.onClick, OnResetCountry);
    }

    protected override void InitialiseUIFromData()
    {
        base.InitialiseUIFromData();

        InitialiseCountryListFrom(ScenarioCreatorAPI.Instance.Countries, true);

        if (m_currentCountryIndex == NONE_SELECTED)
        {
            DeselectAllCountries();
        }
        else { 
           SelectMapCountryFromListItem(CurrentCountry.id);
           SelectCountryButton(CurrentCountry.id);
		   SelectCountry(CurrentCountry.id, true);
		}
    }

    public void OnCountrySelected()
    {
        // Each toggle change fires this. Turning a toggle off is ignored, so only the newly chosen
        // country is acted on. The toggle's name is the country id.
        if (!UIToggle.current.value)
        {
            return;
        }

        Country country = ScenarioCreatorAPI.Instance.Countries.Find(g => g.id == UIToggle.current.name);

        SelectMapCountryFromListItem(country.id);
        SelectCountry(country.id);
    }

    protected void SelectMapCountryFromListItem(string named)
    {
        Country selectedCountry = ScenarioCreatorAPI.Instance.Countries.Find(g => g.id == named);

        GameObject matchingCountry = countryMeshes.Find(go => go.name == selectedCountry.id);

        minimap.SelectedCountry = matchingCountry;

        minimap.SetMain();
    }

    public void SelectCountryButton(string id)
    {
        Country selectedCountry = ScenarioCreatorAPI.Instance.Countries.Find(g => g.id == id);

        GameObject matchingCountryGameObject = countryButtons.Find(go => go.name == selectedCountry.id);

        if (matchingCountryGameObject != null)
        {
            matchingCountryGameObject.GetComponent<UIToggle>().value = true;
        }
    }

    protected void DeselectAllCountries()
    {
        foreach (GameObject go in countryButtons)
        {
            go.GetComponent<UIToggle>().value = false;
        }

        minimap.SelectedCountry = null;

        minimap.ResetCountries();
    }

    /// <summary>
    /// Does nothing after the first build unless reloadList is true. A rebuild destroys the old
    /// buttons and creates one per country, labelled with its localised name.
    /// </summary>
    protected void InitialiseCountryListFrom(List<Country> countryData, bool reloadList = false)
    {
        if (countryListInitialised && !reloadList)
        {
            return;
        }

        countryListInitialised = true;

        foreach (GameObject go in countryButtons)
        {
            UnityEngine.Object.Destroy(go);
        }

        countryButtons.Clear();

        foreach (Country c in countryData)
        {
            GameObject newCountryButton = NGUITools.AddChild(countryTable.gameObject, countryButtonPrefab);
            newCountryButton.name = c.id;

            newCountryButton.transform.FindChild("Text").GetComponent<UILabel>().text = CLocalisationManager.GetText(c.name, true, string.Empty);

            countryButtons.Add(newCountryButton);

            countryTable.repositionNow = true;

            countryScrollView.UpdateScrollbars(true);
        }
    }

    /// <summary>
    /// Skips a repeat of the current mesh unless forced. An id with no matching mesh is ignored and
    /// the old index kept. The index is set with events off.
    /// </summary>
    public virtual void SelectCountry(string id, bool force = false)
    {
        if (!force && selectedMesh != null && selectedMesh.name == id)
        {
            return;
        }

        selectedMesh = countryMeshes.Find(go => go.name == id);

        if (selectedMesh == null)
        {
            return;
        }

        RunWithoutEvents(() =>
        {
            m_currentCountryIndex = ScenarioCreatorAPI.Instance.Countries.FindIndex(g => g.id == id);
        }
        );
    }

    /// <summary>
    /// Restores the country's default data, then reselects it with force so the screen reloads from
    /// the reset data. Finally it rewrites the button label from the country's name.
    /// </summary>
    private void OnResetCountry()
    {
        if (CurrentCountry != null)
        {
            ScenarioCreatorAPI.Instance.SetCountryToDefault(CurrentCountry);

            SelectMapCountryFromListItem(CurrentCountry.id);
            SelectCountryButton(CurrentCountry.id);
            SelectCountry(CurrentCountry.id, true);

            GameObject cButton = countryButtons.Find(go => go.name == CurrentCountry.id);

            cButton.transform.FindChild("Text").gameObject.GetComponent<UILabel>().text = CurrentCountry.name;
        }
    }
}

/*
 * Lets the user pick a country by clicking a minimap drawn into a UITexture. Each frame the
 * pointer is mapped from the texture's corners into the minimap camera's pixel space, and a ray is
 * cast from that point. A hit becomes SelectedCountry and turns red, while every other listed
 * country turns white. The hit is then pushed to whichever of the country, air-route and sea-route
 * screens is active. Initialise sets the static instance and the colours, and Start caches the
 * screens.
 */
using UnityEngine;
using System.Collections.Generic;

public class MinimapView : MonoBehaviour {
    public UITexture renderTex;
    public List<MeshRenderer> WorldCountries = new List<MeshRenderer>();

    CWorldScreen countryScreen;
    CSeaRoutesScreen seaScreen;
    CAirRoutesScreen airScreen;

    public GameObject SelectedCountry;
    Color SelectedColour;
    Color UnselectedColour;

    public Camera MiniMapCamera;
    public Camera MainCamera;

    public static MinimapView instance;

    public void Initialise() {
        instance = this;

        SelectedColour = Color.red;
        UnselectedColour = Color.white;
    }

    void Start() {
        countryScreen = (CWorldScreen)CUIManager.instance.GetScreen("Country_Data_Panel");
        airScreen = (CAirRoutesScreen)CUIManager.instance.GetScreen("Air_Routes_Panel");
        seaScreen = (CSeaRoutesScreen)CUIManager.instance.GetScreen("Sea_Routes_Panel");
    }

    void Update() {
        if(renderTex == null)
            return;

        // NGUI orders worldCorners bottom-left, top-left, top-right, bottom-right, so indices 1
        // and 3 are opposite corners.
        Vector3 cornerWorldTopLeft = renderTex.worldCorners[1];
        Vector3 cornerWorldBottomRight = renderTex.worldCorners[3];
        Vector3 w = MainCamera.ScreenToWorldPoint(Input.mousePosition);

        // Both fractions run from 0 to 1 starting at the top-left corner. y grows downward because
        // the bottom-right corner has the smaller world y. For example, a pointer a quarter of the
        // way across and a quarter of the way down gives xPos 0.25 and yPos 0.25.
        float xPos = (w.x - cornerWorldTopLeft.x) / (cornerWorldBottomRight.x - cornerWorldTopLeft.x);
        float yPos = (w.y - cornerWorldTopLeft.y) / (cornerWorldBottomRight.y - cornerWorldTopLeft.y);

        // A zero-sized texture divides by zero; a 0/0 result is NaN and is not caught by this
        // check. A position off the texture selects nothing.
        if(float.IsInfinity(xPos) || float.IsInfinity(yPos) || xPos < 0f || xPos > 1f || yPos < 0f || yPos > 1f)
            return;

        // Camera pixel y starts at the bottom, so y is flipped. With yPos 0.25 and a
        // 400-pixel-high camera, the point sits at y 300.
        Vector3 fakeScreenSpacePos = new Vector3(xPos * MiniMapCamera.pixelWidth, (1f - yPos) * MiniMapCamera.pixelHeight, 0);

        Ray ray = MiniMapCamera.ScreenPointToRay(fakeScreenSpacePos);
        RaycastHit hit;
        // The ray is only cast while the left button is held, so dragging reselects the country
        // under the pointer every frame.
        if(Input.GetMouseButton(0))
            if(Physics.Raycast(ray,out hit, Mathf.Infinity)) {
                SelectedCountry = hit.collider.gameObject;
                SetMain();
                UpdateCountryInfo();
            }
    }

    public void SetMain() {
        for(int i = 0;i < WorldCountries.Count;i++) {
            // Countries are matched by GameObject name, not by reference, so the hit collider's
            // object and its renderer must share a name.
            if(SelectedCountry.name == WorldCountries[i].name) {
                WorldCountries[i].material.SetColor("_Color",SelectedColour);
            } else {
                WorldCountries[i].material.SetColor("_Color",UnselectedColour);
            }
        }
    }

    public void ResetCountries() {
        // With a selection, only that country's renderer is set back, on the assumption that
        // SetMain left the rest white. With no selection, every country is whitened.
        if(SelectedCountry != null) {
            for(int i = 0;i < WorldCountries.Count;i++) {
                if(SelectedCountry.name == WorldCountries[i].name) {
                    WorldCountries[i].material.SetColor("_Color",UnselectedColour);
                    break;
                }
            }

            SelectedCountry = null;
        } else {
            foreach(MeshRenderer mr in WorldCountries) {
                mr.material.SetColor("_Color",UnselectedColour);
            }
        }
    }

    /// <summary>
    /// Needs a non-null SelectedCountry and needs Start to have run. Each active screen gets both
    /// its country button and its country selected.
    /// </summary>
    public void UpdateCountryInfo() {
        if(countryScreen.gameObject.activeSelf) {
            countryScreen.SelectCountryButton(SelectedCountry.name);
            countryScreen.SelectCountry(SelectedCountry.name,false);
        }
        if(airScreen.gameObject.activeSelf) {
            airScreen.SelectCountryButton(SelectedCountry.name);
            airScreen.SelectCountry(SelectedCountry.name,false);
        }
        if(seaScreen.gameObject.activeSelf) {
            seaScreen.SelectCountryButton(SelectedCountry.name);
            seaScreen.SelectCountry(SelectedCountry.name,false);
        }
    }
}

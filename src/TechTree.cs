/*
 * Shows a fixed grid of technology hexes for the current disease and lets the user rearrange them.
 * The hexes are built once, keyed by grid position 1 to 55, then cleared and filled with each
 * technology of this tree's type whenever the screen is enabled. Update handles the mouse. A left
 * press selects a hex and, if it holds a tech, starts dragging it. A left release raycasts from
 * the dragged hex to find a drop target and swaps the two, and a right release selects a hex and
 * opens its context menu.
 */
using System.Collections.Generic;
using UnityEngine;

public class TechTree : CGameScreen {
    /// <summary>
    /// Grid keys run from 1 to HEXES_IN_GRID inclusive.
    /// </summary>
    public static int HEXES_IN_GRID = 55;
    public Technology.ETechType technologyType;
    public Transform techTreeContainer;
    public TechHex techHexPrefab;

    /// <summary>
    /// SwitchHexes keeps this map and each hex's gridID in agreement.
    /// </summary>
    private IDictionary<int, TechHex> hexes = new Dictionary<int, TechHex>();
    private TechHex currentHex = null;
    private TechHex dragHex = null;
    private TechManagementScreen techScreen = null;
    /// <summary>
    /// World-space vector from the clicked point to the hex, kept so the dragged hex does not jump
    /// to centre on the cursor.
    /// </summary>
    private Vector3 offset;

    private void OnEnable() {
        // Without a current disease nothing is built or filled.
        if (ScenarioCreatorAPI.Instance.CurrentDisease == null) {
            Debug.LogWarning("TECH: Tech Tree has no disease", this);
            return;
        }
        this.techScreen = this.GetComponent<TechManagementScreen>();
        this.CreateHexes();
        // Clearing before SetHexes removes techs left over from an earlier enable, since the hexes
        // themselves are reused.
        this.ClearHexes();
        this.SetHexes( ScenarioCreatorAPI.Instance.CurrentDisease);
    }

    public TechHex GetHexFromID(int gridPos) {
        // Returns null for positions outside the grid.
        if (hexes.ContainsKey(gridPos)) {
            return hexes[gridPos];
        }
        return null;
    }

    public void CreateHexes() {
        // The guard means hexes are instantiated only on the first call; each one starts cleared
        // and linked back to this tree.
        if (hexes.Count == 0) {
            for (int i = 1; i <= HEXES_IN_GRID; i++) {
                TechHex hex = Instantiate(techHexPrefab, techTreeContainer.position, techTreeContainer.rotation) as TechHex;
                hex.transform.parent = techTreeContainer;
                hex.SetGridPosition(i);
                hex.transform.localScale = new Vector3(1, 1, 1);
                hex.techScreen = this;
                hex.Clear();
                this.hexes[i] = hex;
            }
        }
    }

    public void ClearHexes() {
        foreach (var hex in hexes) {
            hex.Value.Clear();
        }
    }

    public void SetHexes(Disease d) {
        if (d == null) {
            Debug.LogError("SetHexes called with null disease: " + d);
            return;
        }
        if (hexes == null) {
            Debug.LogError("SetHexes called but hexes dictionary is null");
            return;
        }
        foreach (var tech in d.technologies) {
            if (tech == null) {
                Debug.Log("Null technology, skipping");
                continue;
            }
            // Only technologies whose gridType matches this tree's technologyType are placed;
            // TryGetValue leaves hex null for a position with no hex, which is logged and skipped.
            if (tech.gridType == technologyType) {
                TechHex hex;
                hexes.TryGetValue(tech.gridPosition, out hex);
                if (hex == null) {
                    Debug.LogError("Unable to set hex in position: " + tech.gridPosition + " - tech " + tech.name);
                    continue;
                }
                hex.CreateTech(tech);
            }
        }
    }
    public void SetCurrentHex(TechHex hex)
    {
        this.currentHex = hex;
    }

    // Update is called once per frame
    void Update () {
        // Clicks are ignored while a tab menu or the blocker modal is open.
        if(Input.GetMouseButtonDown(0) && !TabManager.instance.tabMenuOpen && !BlockerModal.Instance.gameObject.activeInHierarchy) {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit info;
            if (Physics.Raycast(ray, out info)) {
                TechHex hex = info.collider.GetComponent<TechHex>();
                if(hex != null) {
                    if (currentHex != null) {
                        currentHex.SetSelected(false);
                    }
                    // Tech info is rebuilt only when the selection moves to a different hex.
                    if(currentHex != hex) {
                        techScreen.SetTechInfo(hex);
                    }
                    this.currentHex = hex;
                    // Only hexes holding a tech can be dragged; turning the collider off keeps the
                    // release raycast from hitting the dragged hex itself.
                    if(currentHex.tech != null) {
                        offset = currentHex.transform.position - info.point;
                        dragHex = currentHex;
                        dragHex.SetCollider(false);
                        dragHex.Move(true);
                    }
                    currentHex.SetSelected(true);
                }
            }
        }

        if(Input.GetMouseButtonUp(0) && !TabManager.instance.tabMenuOpen && !BlockerModal.Instance.gameObject.activeInHierarchy) {
            //move the hex image back
            if(dragHex != null) {

                dragHex.Move(false);
                // The ray starts one unit toward the camera from the dragged hex and points along
                // the camera's view, so it hits whatever hex lies under the hex's current
                // position.
                Ray collisionDetectRay = new Ray(dragHex.transform.position - Camera.main.transform.forward, Camera.main.transform.forward);
                RaycastHit collisionDetectInfo;
                TechHex destHex = null;
                if (Physics.Raycast(collisionDetectRay, out collisionDetectInfo)) {
                    destHex = collisionDetectInfo.collider.GetComponent<TechHex>();
                }
                // Dropping on another hex swaps their grid positions, which also turns both
                // colliders back on; otherwise the hex returns to its slot and its collider is
                // restored.
                if(destHex != null) {
                    SwitchHexes(dragHex, destHex);
                    techScreen.SetTechInfoLite(dragHex);
                } else {
                    dragHex.ResetPosition();
                    dragHex.SetCollider(true);
                }
                dragHex = null;
            }
            
        }
        if(dragHex != null) {
            // While dragging, the hex follows the cursor every frame, keeping the grab offset.
            dragHex.transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition) + offset;
        }

        // A right-button release selects the hex and opens the context menu at the hit point, with
        // no drag.
        if (Input.GetMouseButtonUp(1) && !TabManager.instance.tabMenuOpen && !BlockerModal.Instance.gameObject.activeInHierarchy) {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit info;
            if (Physics.Raycast(ray, out info)) {
                TechHex hex = info.collider.GetComponent<TechHex>();
                if (hex != null) {
                    if (currentHex != null) {
                        currentHex.SetSelected(false);
                    }
                    if (currentHex != hex) {
                        techScreen.SetTechInfo(hex);
                    }
                    currentHex = hex;
                    currentHex.SetSelected(true);
                    techScreen.ShowContextMenu(hex, info.point);
                }
            }
        }
    }

    public void SwitchHexesByID(int id1, int id2) {
        // Throws KeyNotFoundException for ids outside the grid.
        SwitchHexes(hexes[id1], hexes[id2]);
    }

    public void SwitchHexes(TechHex hex1, TechHex hex2) {
        var id1 = hex1.gridID;
        var id2 = hex2.gridID;
        // Swaps both the map entries and each hex's position; hexes at 3 and 7 end with the first
        // at 7 and the second at 3.
        hexes[id1] = hex2;
        hexes[id2] = hex1;
        hex1.SetGridPosition(id2);
        hex2.SetGridPosition(id1);
        hex1.SetCollider(true);
        hex2.SetCollider(true);
    }

    public void ClearSelection()
    {
        if (currentHex != null) {
            currentHex.SetSelected(false);
            currentHex = null;
        }
    }
}

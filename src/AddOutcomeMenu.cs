/*
 * Wires four add-outcome buttons to the outcome panel's click handlers, and enables the else-if
 * and else buttons only while the panel reports its elses as valid.
 */
using UnityEngine;

public class AddOutcomeMenu : MonoBehaviour
{
    public UIButton addAlwaysOutcomeButton;
    public UIButton addIfOutcomeButton;
    public UIButton addElseIfOutcomeButton;
    public UIButton addElseOutcomeButton;
    public OutcomePanel outcomePanel;

    public void Awake()
    {
        this.addElseIfOutcomeButton.isEnabled = this.outcomePanel.ElsesValid;
        this.addElseOutcomeButton.isEnabled = this.outcomePanel.ElsesValid;
    }
    /// <summary>
    /// Re-reads validity each time the menu is shown, because the panel's state may have changed
    /// while the menu was hidden.
    /// </summary>
    public void OnEnable()
    {
        this.addElseIfOutcomeButton.isEnabled = this.outcomePanel.ElsesValid;
        this.addElseOutcomeButton.isEnabled = this.outcomePanel.ElsesValid;
    }

    /// <summary>
    /// Start runs after every Awake, so the panel and buttons are in place before one click
    /// delegate is added per button.
    /// </summary>
    void Start()
    {
        EventDelegate.Add(this.addAlwaysOutcomeButton.onClick, this.outcomePanel.ClickedAddAlways);
        EventDelegate.Add(this.addIfOutcomeButton.onClick, this.outcomePanel.ClickedAddIf);
        EventDelegate.Add(this.addElseIfOutcomeButton.onClick, this.outcomePanel.ClickedAddElseIf);
        EventDelegate.Add(this.addElseOutcomeButton.onClick, this.outcomePanel.ClickedAddElse);
    }
}

/*
 * Keeps the or-statement button enabled only while the condition panel reports its elses as valid,
 * re-checking on Awake, on OnEnable and on every frame through Update.
 */
using UnityEngine;

public class AddConditionMenu : MonoBehaviour
{
    public UIButton addAndStatementButton;
    public UIButton addOrStatementButton;
    public ConditionPanel outcomePanel;

    public void Update()
    {
        Refresh();
    }
    public void Awake()
    {
        this.addOrStatementButton.isEnabled = this.outcomePanel.ElsesValid;
    }
    public void OnEnable()
    {
        this.addOrStatementButton.isEnabled = this.outcomePanel.ElsesValid;
    }
    public void Refresh()
    {
        this.addOrStatementButton.isEnabled = this.outcomePanel.ElsesValid;
    }
}

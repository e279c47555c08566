/*
 * Gathers the VariableSetter components on the direct children of variableTable, then hooks or
 * unhooks their callbacks alongside the base screen's delegates and passes one data object to
 * every gathered setter. Initialise must run first, since it creates the list the other methods
 * read.
 */
using System.Collections.Generic;

// Screen that assumes that the child elements have setters that can be called to populate it with a local data object.
public class CSimpleBindingScreen : CGameScreen {

    public UITable variableTable;
    protected List<VariableSetter> variableSetters;

    public override void Initialise()
    {
        base.Initialise();
        // The list is rebuilt on every Initialise, and it stays empty rather than null when no
        // variableTable is assigned.
        variableSetters = new List<VariableSetter>();
        if (variableTable != null)
        {
            // Only direct children are checked, so setters on deeper descendants are not
            // collected.
            for (int i = 0; i < variableTable.transform.childCount; i++)
            {
                UnityEngine.GameObject child = variableTable.transform.GetChild(i).gameObject;
                VariableSetter setter = child.GetComponent<VariableSetter>();
                if (setter != null)
                    variableSetters.Add(setter);
            }
        }
    }

    protected override void AddEventDelegates()
    {
        base.AddEventDelegates();
        foreach (VariableSetter setter in variableSetters)
        {
            // Setters whose own GameObject is inactive get no callbacks here, though removal below
            // covers every setter.
            if (setter.gameObject.activeSelf)
                setter.AddCallbacks();
        }
    }

    protected override void RemoveEventDelegates()
    {
        base.RemoveEventDelegates();
        foreach(VariableSetter setter in variableSetters)
        {
            setter.RemoveCallbacks();
        }
    }

    protected virtual void SetObject(object object_)
    {
        foreach (VariableSetter setter in variableSetters)
        {
            setter.Initialise(object_);
        }
    }
}

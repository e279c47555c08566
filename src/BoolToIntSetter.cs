using UnityEngine;

//Helper for converting a bool to an int
//Useful for xml that uses boolean but no support for it in xml framework
public class BoolToIntSetter : BoolSetter
{
    protected override void BoolInput(bool b, string value)
    {
        SetValue(b ? 1 : 0);
    }

    public override void SetState(object o)
    {
        if (boolToggle != null)
        {
            boolToggle.SetState((int)o > 0);
        }
    }
}

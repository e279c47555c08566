using UnityEngine;

//Helper for converting a bool to 1.0/0.0 stored as a float
//Useful for xml that uses boolean but no support for it in xml framework
public class BoolToFloatSetter : BoolSetter
{
    protected override void BoolInput(bool b, string value)
    {
        SetValue(b ? 1 : 0);
    }

    public override void SetState(object o)
    {
        if (boolToggle != null)
        {
            // Unboxing needs a boxed float here; a double or an int throws.
            boolToggle.SetState((float)o > 0f);
        }
    }
}

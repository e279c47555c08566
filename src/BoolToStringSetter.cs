using UnityEngine;

//Helper for converting a bool to string
//Useful for xml that uses boolean but no support for it in xml framework
public class BoolToStringSetter : BoolSetter
{
    public string trueValue = "1";
    public string falseValue = "0";

    protected override void BoolInput(bool b, string value)
    {
        SetValue(b ? trueValue : falseValue);
    }

    public override void SetState(object o)
    {
        if (boolToggle != null)
        {
            boolToggle.SetState((string)o == trueValue);
        }
    }
}

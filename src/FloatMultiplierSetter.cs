using UnityEngine;

//Helper for displying a number, which when saved will are multiplied by a magnitude to constrain it within min and max
//Useful for presenting inverse numbers such as 1/3 to 3 and displaying them in a clear format to the user.
public class FloatMultiplierSetter : StringSetter 
{
    public bool shouldClampMax = false;
    public float maxVal;
    public bool shouldClampMin = false;
    public float minVal;

    public int multiplyBy;

    /// <summary>
    /// The stored value is shown multiplied by 100, for example 0.25 shows as 25. Unparseable
    /// input, null included, leaves the field unchanged.
    /// </summary>
    public override void SetState(object o)
    {
        if (o == null) o = string.Empty;

        Debug.Log("o = " + o.ToString());
        float val;
        if (float.TryParse(o.ToString(), out val))
        {
            val *= 100f;
            input.value = val.ToString();
        }
    }

    protected override void InputText()
    {
        float val;
        if (float.TryParse(input.value, out val))
        {
            if (shouldClampMin)
            {
                val = Mathf.Max(val, minVal);
            }

            if (shouldClampMax)
            {
                val = Mathf.Min(val, maxVal);
            }
            // The value is divided by 100 before it is stored, which undoes the scaling in
            // SetState.
            val /= 100f;
            SetValue(val);
        }
    }

}

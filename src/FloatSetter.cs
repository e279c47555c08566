/*
 * Converts UIInput text to a stored float and back. InputText parses the text, clamps it to the
 * enabled bounds, negates it for flipOutput and divides by 100 for percentages before SetValue.
 * SetState reverses the scaling and sign for display.
 */
using UnityEngine;

public class FloatSetter : StringSetter 
{
    public bool flipOutput = false;
    public bool shouldClampMax = false;
    public float maxVal;
    public bool shouldClampMin = false;
    public float minVal;
    public bool displayAsPercentage = false;

    protected override void InputText()
    {
        float val;
        // Text that does not parse is ignored and the stored value stays unchanged.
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

            val = flipOutput ? -val : val;

            if (displayAsPercentage)
            {
                // For example, 25 typed with displayAsPercentage stores 0.25. Clamping happens
                // earlier, so the bounds are in displayed units.
                val /= 100f;
            }

            SetValue(val);
        }
    }

    public override void SetState(object o)
    {
        float val = 0.0f;
        try
        {
            val = (float)System.Convert.ChangeType(o, typeof(float));
        }
        catch (System.Exception e)
        {
            Debug.LogError("Error converting '" + o + "' to System.Single: " + e);
        }

        if (displayAsPercentage)
        {
            val *= 100f;
        }
        // The sign flip of InputText is undone too, so the field shows what the user typed.
        val = flipOutput ? -val : val;

        if (input == null)
        {
            PrintPath();
            return;
        }

        // With only # placeholders, zero formats as an empty string and trailing zeros are
        // dropped, so 0.5 shows as .5.
        string s = val.ToString("#######.#######");
        if (attemptLocalisation)
        {
            if (CLocalisationManager.LanguageHasTag(s))
                s = CLocalisationManager.GetText(s);
        }
        input.value = s;
    }

}

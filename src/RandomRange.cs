/*
 * Edits a "random" function node that has a minimum and a maximum literal child, and converts it
 * to and from a ParameterCondition with one RandomVal argument. XMLFromTree first tries to read
 * both bounds as integers, then as floats, and otherwise uses a 0 to 1 float range. TreeFromXML
 * rebuilds the node from that argument. The SyntaxTree property reads the two input fields into a
 * node and writes a node's child data back into them.
 */
using UnityEngine;
using System;

public class RandomRange : MonoBehaviour
{
	[SerializeField]
	[Header("UI Elements")]
	protected UIInput minimum;
	[SerializeField]
	protected UIInput maximum;

	/// <summary>
	/// Seeds each input's value from the text its label already shows, so the value matches what is
	/// on screen when the widget appears.
	/// </summary>
	private void OnEnable()
	{
		minimum.value = minimum.label.text;
		maximum.value = maximum.label.text;
	}

    public static ParameterCondition XMLFromTree(EventNode tree)
    {
        ParameterCondition condition = new ParameterCondition();
        RandomVal arg = new RandomVal();
        string minimumString = tree.Find("minimum").Data;
        // An empty bound is logged and treated as "0", so it still parses below.
        if (String.IsNullOrEmpty(minimumString))
        {
            Debug.LogError("minimumValue is empty in :" + tree.Name + "defaulting to 0");
            minimumString = "0";
        }
        string maximumString = tree.Find("maximum").Data;
        if (String.IsNullOrEmpty(maximumString))
        {
            Debug.LogError("maximumValue is empty in :" + tree.Name + "defaulting to 0");
            maximumString = "0";
        }

        int minintvalue, maxintvalue;
        // Integer mode needs both bounds to parse as Int32, and the second is skipped if the first
        // fails. For example, "1" and "2.5" fail here and fall to the float branch, which gives
        // min 1, max 2.5 and isFloat true.
        if (Int32.TryParse(minimumString, out minintvalue) && Int32.TryParse(maximumString, out maxintvalue))
        {
            arg.min = minintvalue;
            arg.max = maxintvalue;
            arg.isFloat = false;
        }
        else
        {
            float minfloatvalue, maxfloatvalue;
            if (float.TryParse(minimumString, out minfloatvalue) && float.TryParse(maximumString, out maxfloatvalue))
            {
                arg.min = minfloatvalue;
                arg.max = maxfloatvalue;
                arg.isFloat = true;
            }
            else
            {
                // If either bound is not a number even as a float, the range becomes 0 to 1 as
                // floats.
                arg.min = 0;
                arg.max = 1;
                arg.isFloat = true;
            }
        }

        // The RandomVal is the only argument, and TreeFromXML reads it back from index 0.
        condition.arguments = new BaseArgument[1] { arg };

        return condition;
    }

   public static EventNode TreeFromXML(ParameterCondition condition)
   {
        // Expects arguments[0] to be a RandomVal; any other type gives null from the cast.
        RandomVal arguments = condition.arguments[0] as RandomVal;

        return new EventNode("function", "random", null, null)
        {
            Children =
            {
                new EventNode("literal", arguments.min.ToString(), null, "minimum"),
                new EventNode("literal", arguments.max.ToString(), null, "maximum")
            }
        };
   }

	public static EventNode BlankTree
	{
		get
		{
			EventNode minimum = new EventNode("literal", "0", null, "minimum");
			// A new random node starts with a range of 0 to 2000.
			EventNode maximum = new EventNode("literal", "2000", null, "maximum");
			EventNode function = new EventNode("function", "random", new System.Collections.Generic.List<EventNode> { minimum, maximum });
            return function;
		}
	}
	public EventNode SyntaxTree
	{
		get
		{
			EventNode minimum = new EventNode("literal", this.minimum.value, null, "minimum");
			EventNode maximum = new EventNode("literal", this.maximum.value, null, "maximum");
			EventNode function = new EventNode("function", "random", new System.Collections.Generic.List<EventNode> { minimum, maximum });
			return function;
		}
		set
		{
            // The raw strings go into the inputs without parsing, so non-numeric text is kept
            // until XMLFromTree reads it.
            string minimumValue = value.Find("minimum").Data;
            if (String.IsNullOrEmpty(minimumValue))
            {
                Debug.LogError("minimumValue is empty in :" + value.Name + "defaulting to 0");
                minimumValue = "0";
            }
            string maximumValue = value.Find("maximum").Data;
            if(String.IsNullOrEmpty(maximumValue))
            {
                Debug.LogError("maximumValue is empty in :" + value.Name + "defaulting to 0");
                maximumValue = "0";
            }
            minimum.value = minimumValue;
            maximum.value = maximumValue;
		}
	}
}

/*
 * A StringSetter bound to the entry for metaKey in ScenarioCreatorAPI.Instance.MetaData, in place
 * of a variable found by reflection.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MetaDataSetter : StringSetter
{
	public MetaKeyType metaKey;
	
	protected IDictionary<MetaKeyType,string> metaData
	{
		get { return ScenarioCreatorAPI.Instance.MetaData; }
	}
	
	/// <summary>
	/// Does not call the base Initialise; it only fills the input when metaKey exists and autoSet
	/// is on.
	/// </summary>
	public override void Initialise (object to)
	{
        Debug.Log("Attemping Meta Data Binding " + to.GetType().ToString());

		if (!metaData.ContainsKey(metaKey))
        {
			Debug.Log("couldn't find: " + metaKey.ToString() + " in ScenarioCreatorAPI.Instance.MetaData");
            return;
        }
        else if (autoSet)
        {
            SetState(metaData[metaKey]);
        }
	}
	
	public override object GetValue ()
	{
		if (metaData != null) {
			return metaData [metaKey];
		}
		return null;
	}
	
	protected override void SetValue (object o)
	{
		// A non-string value is dropped without any write.
		if (metaData != null && o is string) {
			metaData [metaKey] = (string)o;
		}
	}
}

/*
 * Binds to one public property or field, named by variable, on a target object through reflection.
 * It reads the member with GetValue and writes it with SetValue. Subclasses feed user input in
 * through Input and receive the initial value through SetState.
 */
using UnityEngine;
using System;
using System.Reflection;

public class VariableSetter : MonoBehaviour {
    public string variable;
    protected System.Object targetObject;
    protected System.Type objectType;
    protected PropertyInfo propInfo;
    protected FieldInfo fieldInfo;
    public bool autoSet = true;

    public virtual void Initialise(System.Object to){
        // A null target is ignored, and any earlier binding stays in place.
        if(to == null) return;
        targetObject = to;

        objectType = targetObject.GetType();
        // A field bound to an earlier target is dropped, so it never serves this one.
        fieldInfo = null;
        // A property wins over a field of the same name; the field is looked up only when no
        // public property matches.
        propInfo = objectType.GetProperty(variable);
        if(propInfo == null){
            fieldInfo = objectType.GetField(variable);
            if(fieldInfo == null) Debug.LogError("couldn't bind: " + variable + " to " + to);
            else if(autoSet) SetState(fieldInfo.GetValue(targetObject));
        }
        else if(autoSet) SetState(propInfo.GetValue(targetObject, null));
    }
    public virtual void SetState(object o){

    }
    public virtual void AddCallbacks(){

    }
    public virtual void RemoveCallbacks(){

    }
    protected void Input(System.Object o){
        SetValue(o);
    }
    public virtual object GetValue(){
        if(fieldInfo != null){
            return fieldInfo.GetValue(targetObject);
        }
        if(propInfo != null){
            return propInfo.GetValue(targetObject, null);
        }
        return null;
    }
    protected virtual void SetValue(object o){
        if(fieldInfo != null){
            // Convert.ChangeType adapts the incoming value to the member's type, so the string "5"
            // becomes int 5; values it cannot convert throw.
            fieldInfo.SetValue(targetObject, Convert.ChangeType(o, fieldInfo.FieldType));
        }
        else if(propInfo != null){
            propInfo.SetValue(targetObject, Convert.ChangeType(o, propInfo.PropertyType), null);
        }
        else{
            Debug.LogError("Variable setter '" + variable + "' unable to find field or property to set.");
        }
    }
}

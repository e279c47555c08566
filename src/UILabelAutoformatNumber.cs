/*
 * Rewrites an integer shown in a UILabel with comma thousand separators whenever the text changes.
 * While the label or its owning UIInput is selected, formatting waits until Update sees the
 * selection move away.
 */
using UnityEngine;
using System;

public class UILabelAutoformatNumber : MonoBehaviour {
    private UILabel label;
    private UIInput input;
    private bool updateRequired;
    string mProcessed = string.Empty;

    void Awake(){
        label = GetComponent<UILabel>();
        if(label != null){
            label.onChangeText += FormatNumberText;
        }
        input =NGUITools.FindInParents<UIInput>(transform);
        // An input is kept only when this label is its own label.
        if(input && input.label != label) input = null;
    }
    void OnEnable(){
        if(label == null){
            label = GetComponent<UILabel>();
            if(label != null){
                label.onChangeText += FormatNumberText;
            }
            else return;
        }
        FormatNumberText();
    }
    void Update(){
        if(updateRequired && UICamera.selectedObject != label.gameObject){
            if(!input || UICamera.selectedObject != input.gameObject) FormatNumberText();
        }
    }
    void FormatNumberText(){
        if(label.text.Contains(",")){
            mProcessed = label.text;
            return;
        }
        // Setting label.text below may raise onChangeText again; the comma check and this
        // comparison make that second pass return at once.
        if(label.text == mProcessed){
            return;
        }
        if(UICamera.selectedObject == label.gameObject || (input && UICamera.selectedObject == input.gameObject)) {
            updateRequired = true;
            return;
        }
        long parsed;
        string text = label.text;
        if(long.TryParse(text, out parsed)){
            // Rebuilding from the parsed number drops leading zeros, so "007" becomes "7", and the
            // input receives this plain form.
            text = String.Empty + parsed;
            if(input) input.value = text;
			mProcessed = string.Empty;
			if(text.Contains("-")){
				text = text.Replace("-", string.Empty);
				mProcessed = "-";
			}
			string[] groups = text.Split(new char[]{'.'});
			string intText = groups[0];
			// Worked example: "-1234567" leaves "1234567", of length 7, so the first group takes 7
			// % 3 = 1 digit, then "234" and "567", giving "-1,234,567".
			int firstGroupDigitCount = intText.Length % 3;
			while(intText.Length > 0){
				if(firstGroupDigitCount == 0) firstGroupDigitCount = 3;
				string converted = intText.Substring(0, firstGroupDigitCount);
				intText = intText.Remove(0, firstGroupDigitCount);
				mProcessed += converted;
                if(intText.Length > 0) mProcessed += ',';
				firstGroupDigitCount = intText.Length % 3;
			}
			if(groups.Length > 1 && ! string.IsNullOrEmpty(groups[1])) mProcessed += '.' + groups[1];
			label.text = mProcessed;
        }
    }
}

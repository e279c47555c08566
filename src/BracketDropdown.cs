/*
 * Provides a dropdown for choosing how many open or close brackets to place, listing strings of
 * bracket characters from none up to Limit. Count and Limit clamp each other and rebuild the list
 * through Refresh. A pick made by the user reports the change in count to the owning row.
 */
using System;
using UnityEngine;

public class BracketDropdown : GreyOutButton {

	public enum Type { Open, Close };
	public Type type;
	public bool IncreaseOnly { get; set; }

	[SerializeField] protected UIPopupList dropdown;
	[SerializeField] protected ExpressionEditorRow row;
	private int _count;
	private int _limit;
	private bool _suppressSelectedCount;

	public int Count {
		get { return _count; }
		set {
			// Count can never exceed Limit. Setting it rebuilds the list so the shown selection
			// matches the new value.
			_count = Mathf.Min(Limit, value);
			Refresh();
		}
	}
	public int Limit {
		get { return _limit; }
		set {
			_limit = value;
			// A limit of zero or less greys the button out. The count is then re-clamped, which
			// also rebuilds the list.
			Valid = Limit > 0;
			Count = Mathf.Min(_limit, _count);
		}
	}
		
	public void Refresh() {
		char bracketChar = type == Type.Open ? '(' : ')';
		dropdown.items.Clear();
		// The list is built from start to Limit. For example, with Limit 3 and Count 1, it lists
		// "", "(", "((", "(((" and index 1 is selected. With IncreaseOnly set, the list starts at
		// Count, so the current value sits at index 0.
		int start = IncreaseOnly ? Count : 0;
		for (int i = start; i <= Limit; ++i) {
			dropdown.items.Add(new string(bracketChar, i));
		}
		// While this flag is set, SelectedCount returns early, so setting the value from code is
		// not reported to the row as a change.
		_suppressSelectedCount = true;
		dropdown.value = dropdown.items[_count - start];
		_suppressSelectedCount = false;
	}
		
	public string Summary() {
		return dropdown.value;
	}
		
	public void SelectedCount() {
		if (_suppressSelectedCount) { return; }
		int newCount = dropdown.value.Length;
		// The difference can be negative. For example, going from "((" to "(" passes -1 to the
		// row.
		int increase = newCount - _count;
		_count = newCount;
		row.ChangedBracket(this, increase);
	}
}

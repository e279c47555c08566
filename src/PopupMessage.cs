/*
 * Holds the content of one popup: icon, title, date, message, related diseases and countries, and
 * a type. Either constructor replaces a null or empty icon with "popup_news", and the disease and
 * country properties read the first array entry.
 */
using UnityEngine;

public class PopupMessage
{
	public enum PopupType
	{
		Default,
		Warning,
	}
	
	public string icon;
	public string date;
	
	public Disease[] diseases;
	public Country[] countries;
	
	public PopupType popupType = PopupType.Default;
	
	public ParameterisedString title;
	public ParameterisedString message;
	
	public PopupMessage(string icon, ParameterisedString title, string date, ParameterisedString message, Disease disease, Country country = null, PopupType popupType = PopupType.Default)
	{
		this.icon		= string.IsNullOrEmpty(icon) ? "popup_news" : icon;
		this.title		= title;
		this.date		= date;
		this.message 	= message;
		// Wrapping single values in one-element arrays lets both constructors share the same
		// storage; a null country becomes an array holding null, so country still returns null.
		diseases 		= new Disease[] {disease};
		countries		= new Country[] {country};
		this.popupType	= popupType;
	}
	
	public PopupMessage(string icon, ParameterisedString title, string date, ParameterisedString message, Disease[] diseases, Country[] countries = null, PopupType popupType = PopupType.Default)
	{
		this.icon		= string.IsNullOrEmpty(icon) ? "popup_news" : icon;
		this.title		= title;
		this.date		= date;
		this.message 	= message;
		this.diseases 	= diseases;
		this.countries	= countries;
		this.popupType	= popupType;
	}
	
	public Disease disease
	{
		get { return diseases != null && diseases.Length > 0 ? diseases[0] : null; }
	}
	
	public Country country
	{
		get { return countries != null && countries.Length > 0 ? countries[0] : null; }
	}
}

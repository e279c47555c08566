using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// One outcome of an event. Outcomes form IF / ELSEIF / ELSE chains or stand alone as ALWAYS, in
/// list order; each can carry its own conditions, its effects and the news and popup it shows.
/// </summary>
public class EventOutcome
{
	public enum ELogicalOp
	{
		ALWAYS,
		IF,
		ELSEIF,
		ELSE
	}

	/// <summary>
	/// Chance that the outcome runs; 1 (always) is the default. Declared just before logicalOp, so
	/// the exporter can drop Chance="1" that comes before LogicalOp="ALWAYS".
	/// </summary>
	[XmlAttribute("Chance")]
	public float chance = 1f;

	[XmlAttribute("LogicalOp")]
	public ELogicalOp logicalOp;

	public LocalCondition localCondition;

	public DiseaseCondition diseaseCondition;

	public LocalEffect localEffect;

	public DiseaseEffect diseaseEffect;

	public CountryEffect countryEffect;

	private ParameterisedString _popupTitle;

	private ParameterisedString _popupMessage;

	/// <summary>
	/// Null when the outcome shows no popup or news; a property so that ParameterisedStringSetter
	/// can bind to its text.
	/// </summary>
	public ParameterisedString popupTitle
	{
		get
		{
			return _popupTitle;
		}
		set
		{
			_popupTitle = value;
		}
	}

	public ParameterisedString popupMessage
	{
		get
		{
			return _popupMessage;
		}
		set
		{
			_popupMessage = value;
		}
	}

	/// <summary>
	/// Icon name of the popup; empty means none (the setter's cleared value).
	/// </summary>
	public string popupIcon = string.Empty;

	public List<ParameterisedString> newsMessages = new List<ParameterisedString>();

	public List<int> newsPriorities = new List<int>();

	/// <summary>
	/// The first news message, the one the editor shows; created empty when there is none, so a
	/// ParameterisedStringSetter always has an object to bind to.
	/// </summary>
	[XmlIgnore]
	public ParameterisedString newsMessage
	{
		get
		{
			if (newsMessages == null)
			{
				newsMessages = new List<ParameterisedString>();
			}
			if (newsMessages.Count == 0)
			{
				newsMessages.Add(new ParameterisedString());
			}
			if (newsMessages[0] == null)
			{
				newsMessages[0] = new ParameterisedString();
			}
			return newsMessages[0];
		}
		set
		{
			if (newsMessages == null)
			{
				newsMessages = new List<ParameterisedString>();
			}
			if (newsMessages.Count == 0)
			{
				newsMessages.Add(value);
			}
			else
			{
				newsMessages[0] = value;
			}
		}
	}

	/// <summary>
	/// Priority of the first news message, as the editor's priority list shows it; 1 when there is
	/// none.
	/// </summary>
	[XmlIgnore]
	public int newsPriority
	{
		get
		{
			if (newsPriorities == null || newsPriorities.Count == 0)
			{
				return 1;
			}
			return newsPriorities[0];
		}
		set
		{
			if (newsPriorities == null)
			{
				newsPriorities = new List<int>();
			}
			if (newsPriorities.Count == 0)
			{
				newsPriorities.Add(value);
			}
			else
			{
				newsPriorities[0] = value;
			}
		}
	}

	public EventOutcome()
	{
	}
}

/*
 * Serializable pair of a date string and a flag saying whether action is required.
 */
using System;

[Serializable]
public class PublishActionData {
    public string date;

    public bool requiredAction;

    public PublishActionData(string d, bool b) {
        date = d;
        requiredAction = b;
    }
}

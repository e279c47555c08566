/// <summary>
/// Holds one active ability's text, cost and graphic names; DataImporter.ImportAbilities fills it
/// from an "AA:" entry keyed by ability type.
/// </summary>
public class ActiveAbility
{
    public string aaTitle;
    public string aaDescription;
    public int aaCost;
    public string aaGraphic;
    public string aaDescriptionPc;
    public string aaGraphicPc;
    public string aaNormalPc;
    public string aaHoverPc;
    public string aaClickedPc;
    public string aaDisabledPc;
    public string aaKeyPc;
}

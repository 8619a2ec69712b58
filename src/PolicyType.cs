/// <summary>
/// DisplayPolicy casts a value to int to choose the one active panel in
/// LegalController.policyPanels.
/// </summary>
public enum PolicyType
{
    cookie, terms, privacy
}

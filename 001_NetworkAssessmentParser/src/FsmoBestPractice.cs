/*
 * Scope values held by FsmoRole.BestPractice: forest-wide or domain-specific.
 */
namespace NetworkAssessmentParser
{
    public enum FsmoBestPractice
    {
        ForestWide,
        DomainSpecific
    }
}

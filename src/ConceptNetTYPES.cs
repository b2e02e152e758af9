/*
 * Enumerations naming relation kinds by category, resource types, language codes and traversal
 * directions. LANG and ReturnTYPE names are concatenated verbatim into request paths, so renaming
 * a member changes the requested address.
 */
namespace cnapinet
{
	public enum Things
	{
		IsA,
		PartOf,
		HasProperty,
		DefinedAs,
		MadeOf,
		HasA
	};
	public enum Agents
	{
		CapableOf
	};
	public enum Events
	{
		HasSubevent,
		HasFirstSubevent,
		HasLastSubevent,
		HasPrerequisite,
		CreatedBy
	};
	public enum Spatial
	{
		LocatedNear,
		ObstructedBy,
		AtLocation
	};
	public enum Causal
	{
		Causes,
		CausesDesire
	};
	public enum Affective
	{
		MotivatedByGoal,
		Desires
	};
	public enum Functional
	{
		ReceivesAction,
		UsedFor,
		SymbolOf
	};

    public enum ReturnTYPE
    {
        assertion,
        concept,
        frame,
        frequency,
        raw_assertion,
        surface,
        leftfeature,
        rightfeature
    };

    public enum LANG
    {

        es,
        en,
        fr,
        hu,
        it,
        ja,
        ko,
        nl,
        pt
                  
    };

    /// <summary>
    /// forward keeps assertions whose first concept text equals the queried text; backward keeps
    /// those matching the second.
    /// </summary>
    public enum DIRECTION
    {
        all,
        forward,
        backward
    };
}

/*
 * Keeps the current member, sub-member and plan history in memory, and derives from the history a
 * list of plans to offer. SetPlanHistory rebuilds both lists on every call and then chooses the
 * current member, replacing any member set earlier through SetCurrentMember.
 */
using WelsaVan.Core.Models;

namespace WelsaVan.Core.Services.MemberService;

public class MemberService : IMemberService
{
	private readonly List<Member> validMembers = new();
	private readonly List<Member> futureMembers = new();

	private PlanHistory? _planHistory;
	private SubMember? _curSubMember;
	private Member? _curMember;

	public Member? GetCurrentMember()
	{
		return _curMember;
	}

	public List<Member> ValidMembers()
	{
		return validMembers;
	}

	public SubMember? GetCurrentSubMember()
	{
		return _curSubMember;
	}

	public PlanHistory? GetPlanHistory()
	{
		return _planHistory;
	}

	public void SetCurrentMember(Member? member)
	{
		_curMember = member;
	}

	public void SetCurrentSubMember(SubMember? member)
	{
		_curSubMember = member;
	}

	public void SetPlanHistory(PlanHistory? planHistory)
	{
		_planHistory = planHistory;
		validMembers.Clear();
		futureMembers.Clear();
		if (planHistory is not null)
		{
			var validPlans = planHistory.PlanHistories.Where(x => x.IsActive).ToList();
			validMembers.AddRange(validPlans);

			// Plans whose effective date is later than now go into the future list and are also
			// appended to the valid list, after the active ones.
			var upcomingPlans = planHistory.PlanHistories.Where(x => x.EffectiveDate > DateTime.Now).ToList();
			futureMembers.AddRange(upcomingPlans);
			validMembers.AddRange(upcomingPlans);

			FindBestPlan();
		}
	}

	private void FindBestPlan()
	{
		// A subscriber plan wins wherever it sits in the list. Otherwise the first entry is
		// chosen, or null when the list is empty.
		if (validMembers.Any(x => x.IsSubscriber))
		{
			_curMember = validMembers.FirstOrDefault(x => x.IsSubscriber);
			return;
		}

		_curMember = validMembers.FirstOrDefault();
	}
}

using System.Collections.Generic;
using WelsaVan.Core.Models;

namespace WelsaVan.Core.Services.MemberService
{
    /// <summary>
    /// Interface for the member service, used to get, set, and determine states for member selection.
    /// </summary>
    public interface IMemberService
    {
        /// <summary>
        /// Gets the query returned from the microservice for plan history
        /// </summary>
        PlanHistory GetPlanHistory();

        /// <summary>
        /// Sets the PlanHistory response from the microservice after querying
        /// </summary>
        void SetPlanHistory(PlanHistory planHistory);

        /// <summary>
        /// Sets the current member, most recent member the user select to view benefits for
        /// </summary>
        void SetCurrentSubMember(SubMember member);
        
        /// <summary>
        /// Gets the current sub member
        /// </summary>
        SubMember GetCurrentSubMember();
        
        /// <summary>
        /// Gets the current member
        /// </summary>
        Member GetCurrentMember();
        
        /// <summary>
        /// Changes which member GetCurrentMember returns; the selected sub member is stored
        /// separately through SetCurrentSubMember.
        /// </summary>
        void SetCurrentMember(Member member);

        /// <summary>
        /// Gets a list of valid, current members for the member selection
        /// </summary>
        List<Member> ValidMembers();
    }
}

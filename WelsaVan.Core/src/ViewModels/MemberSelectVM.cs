/*
 * Holds a list of SubMember objects given at construction for member selection; the list cannot be
 * replaced from outside.
 */
using WelsaVan.Core.Models;
using System.Collections.Generic;

namespace WelsaVan.Core.ViewModels
{
    public class MemberSelectVM
    {
        private List<SubMember> _members = new List<SubMember>();
        public List<SubMember> Members
        {
            get { return _members; }
            private set { _members = value; }
        }

        public MemberSelectVM(List<SubMember> members)
        {
            Members = members;
        }
    }
}

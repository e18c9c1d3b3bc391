/*
 * Describes one page of roles, sending its position, first and last role and last-page flag, while
 * Items has no DataMember attribute and so is not serialized.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data.Objects.DataClasses;

namespace GarreLix.RDB.Data.MembershipPlus
{
    [DataContract]
    public class RolePage
    {
        private int _index;

        [DataMember]
        public int Index_
        {
            get { return _index; }
            set { _index = value; }
        }

        [DataMember]
        public string PageNumber
        {
            // Turns the zero-based Index_ into a one-based label, index 4 giving "5"; values
            // written to the setter are dropped.
            get { return (Index_ + 1).ToString(); }
            set { }
        }

        [DataMember]
        public Role FirstItem
        { get; set; }

        [DataMember]
        public Role LastItem
        { get; set; }

        [DataMember]
        public bool IsLastPage
        { get; set; }

        public List<Role> Items
        { get; set; }

        public RolePage(int idx)
        {
            _index = idx;
        }
    }
}

/*
 * Describes one page of user details for paged browsing, sending the page's bounds and position
 * over the wire while Items, lacking a DataMember attribute, stays local.
 */
using System.ServiceModel;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data.Objects.DataClasses;

namespace GarreLix.RDB.Data.MembershipPlus
{
    [DataContract]
    public class UserDetailPage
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
            // Index_ is zero-based, so index 0 yields "1"; the empty setter lets the value be
            // serialized while any value received is discarded.
            get { return (Index_+1).ToString(); }
            set { }
        }

        [DataMember]
        public UserDetail FirstItem
        { get; set; }

        [DataMember]
        public UserDetail LastItem
        { get; set; }

        [DataMember]
        public bool IsLastPage
        { get; set; }

        public List<UserDetail> Items
        { get; set; }

        public UserDetailPage(int idx)
        {
            _index = idx;
        }
    }
}

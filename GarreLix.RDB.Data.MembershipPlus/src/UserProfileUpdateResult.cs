/*
 * Carries the outcome of a profile update across a WCF boundary: two integer status codes, the
 * profile as updated and a conflicting profile, all serialized, plus a text description for the
 * IUpdateResult contract.
 */
using System.ServiceModel;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using System.Data.Objects.DataClasses;

namespace GarreLix.RDB.Data.MembershipPlus
{
    [DataContract]
    public class UserProfileUpdateResult : IUpdateResult
    {
        private int _opStatus;
        private int _relatedOpStatus;

        [DataMember]
        public int OpStatus
        {
            get { return _opStatus; }
            set { _opStatus = value; }
        }

        [DataMember]
        public int RelatedOpStatus
        {
            get { return _relatedOpStatus; }
            set { _relatedOpStatus = value; }
        }

        [DataMember]
        public UserProfile UpdatedItem
        { get; set; }

        [DataMember]
        public UserProfile ConflictItem
        { get; set; }

        #region IUpdateResult Members

        public string EntityInfo
        {
            // Gives "NULL" when no updated profile is set, otherwise the profile's own ToString
            // text.
            get { return UpdatedItem == null ? "NULL" : UpdatedItem.ToString(); }
        }

        #endregion
    }
}

/*
 * Packages the outcome of saving a user profile type for WCF transport. Only properties marked
 * DataMember are sent, so EntityInfo is derived from UpdatedItem wherever it is read.
 */
using System.Runtime.Serialization;

namespace GarreLix.RDB.Data.MembershipPlus {
    [DataContract]
    public class UserProfileTypeUpdateResult: IUpdateResult {

        #region Fields

        private int _opStatus;
        private int _relatedOpStatus;

        #endregion

        #region Public Properties
        [DataMember]
        public int OpStatus {
            get { return _opStatus; }
            set { _opStatus = value; }
        }

        [DataMember]
        public int RelatedOpStatus {
            get { return _relatedOpStatus; }
            set { _relatedOpStatus = value; }
        }

        [DataMember]
        public UserProfileType UpdatedItem { get; set; }

        [DataMember]
        public UserProfileType ConflictItem { get; set; }

        /// <summary>
        /// Returns the text NULL instead of a null reference, so a caller that logs or formats this
        /// string needs no null check.
        /// </summary>
        public string EntityInfo {
            get {
                if (UpdatedItem != null) {
                    return UpdatedItem.ToString();
                }

                return "NULL";
            }
        }
        #endregion
    }
}

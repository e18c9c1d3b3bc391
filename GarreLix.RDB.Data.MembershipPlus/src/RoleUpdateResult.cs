/*
 * Holds the result of saving a role as a WCF data contract: the two status integers and both Role
 * references are serialized, while EntityInfo is worked out each time it is read and is never
 * sent.
 */
using System.Runtime.Serialization;

namespace GarreLix.RDB.Data.MembershipPlus {
    [DataContract]
    public class RoleUpdateResult: IUpdateResult {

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
        public Role UpdatedItem { get; set; }

        [DataMember]
        public Role ConflictItem { get; set; }

        /// <summary>
        /// This has no DataMember, so a client works it out again from its own deserialized
        /// UpdatedItem. It returns the literal text NULL when no item was saved.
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

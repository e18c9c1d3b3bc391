/*
 * The result of saving one entity: the status bits (1 added, 2 updated), the saved item and an
 * item found in conflict.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GarreLix.RDB.Data.MembershipPlus
{

    /// <summary>
    /// OpStatus can be tested bit by bit, for example (OpStatus &amp; 2) != 0 for an update.
    /// RelatedOpStatus is a separate int passed through unchanged.
    /// </summary>
    [DataContract]
    public class Application_UpdateResult : IUpdateResult
    {
        [DataMember]
        public int OpStatus { get; set; }
        [DataMember]
        public int RelatedOpStatus { get; set; }
        [DataMember]
        public Application_ UpdatedItem { get; set; }
        /// <summary>
        /// Kept apart from UpdatedItem; either one may be null.
        /// </summary>
        [DataMember]
        public Application_ ConflictItem { get; set; }
        /// <summary>
        /// Has no DataMember, so it is computed wherever it is read, from the UpdatedItem held
        /// there. A null item yields the literal text "NULL".
        /// </summary>
        public string EntityInfo { get => UpdatedItem != null ? UpdatedItem.ToString() : "NULL"; }
    }

    /// <summary>
    /// Same shape for UserAppMember. With ApplicationID "a1" and UserID "u7", EntityInfo reads
    /// "[[UserAppMember]] a1:u7 u7".
    /// </summary>
    [DataContract]
    public class UserAppMemberUpdateResult : IUpdateResult
    {
        [DataMember]
        public int OpStatus { get; set; }
        [DataMember]
        public int RelatedOpStatus { get; set; }
        [DataMember]
        public UserAppMember UpdatedItem { get; set; }
        [DataMember]
        public UserAppMember ConflictItem { get; set; }
        public string EntityInfo { get => UpdatedItem != null ? UpdatedItem.ToString() : "NULL"; }
    }

    /// <summary>
    /// Same shape for UsersRoleHistory.
    /// </summary>
    [DataContract]
    public class UsersRoleHistoryUpdateResult : IUpdateResult
    {
        [DataMember]
        public int OpStatus { get; set; }
        [DataMember]
        public int RelatedOpStatus { get; set; }
        [DataMember]
        public UsersRoleHistory UpdatedItem { get; set; }
        [DataMember]
        public UsersRoleHistory ConflictItem { get; set; }
        public string EntityInfo { get => UpdatedItem != null ? UpdatedItem.ToString() : "NULL"; }
    }

    /// <summary>
    /// Same shape for UserDetail.
    /// </summary>
    [DataContract]
    public class UserDetailUpdateResult : IUpdateResult
    {
        [DataMember]
        public int OpStatus { get; set; }
        [DataMember]
        public int RelatedOpStatus { get; set; }
        [DataMember]
        public UserDetail UpdatedItem { get; set; }
        [DataMember]
        public UserDetail ConflictItem { get; set; }
        public string EntityInfo { get => UpdatedItem != null ? UpdatedItem.ToString() : "NULL"; }
    }

    [DataContract]
    public class CommunicationTypeUpdateResult : IUpdateResult
    {
        [DataMember]
        public int OpStatus { get; set; }
        [DataMember]
        public int RelatedOpStatus { get; set; }
        [DataMember]
        public CommunicationType UpdatedItem { get; set; }
        [DataMember]
        public CommunicationType ConflictItem { get; set; }
        /// <summary>
        /// For an updated CommunicationType with ID 3 and TypeName "Email", this reads
        /// "[[CommunicationType]] 3 Email".
        /// </summary>
        public string EntityInfo { get => UpdatedItem != null ? UpdatedItem.ToString() : "NULL"; }
    }

}

/*
 * Constraints that filter a set by the keys of its related entities; a null wrap leaves that key
 * free, and a wrap holding null asks for a null key.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GarreLix.RDB.Data.MembershipPlus
{

    /// <summary>
    /// Each wrap acts on its own key, so setting only UserIDWrap and leaving ApplicationIDWrap null
    /// selects the user's memberships in every application.
    /// </summary>
    [DataContract]
    public class UserAppMemberSetConstraints
    {
        [DataMember]
        public ForeignKeyData<string> ApplicationIDWrap { get; set; }
        [DataMember]
        public ForeignKeyData<string> UserIDWrap { get; set; }
        [DataMember]
        public int ItemCount { get; set; }
    }

    /// <summary>
    /// RoleIDWrap wraps an int key, matching Role.ID, while UserIDWrap wraps a string key.
    /// </summary>
    [DataContract]
    public class UsersInRoleSetConstraints
    {
        [DataMember]
        public ForeignKeyData<int> RoleIDWrap { get; set; }
        [DataMember]
        public ForeignKeyData<string> UserIDWrap { get; set; }
        [DataMember]
        public int ItemCount { get; set; }
    }

    /// <summary>
    /// A page of UsersInRole constraint sets. AllCounts is a long and NextPageId a string, and both
    /// are passed through as given.
    /// </summary>
    [DataContract]
    public class UsersInRoleSetConstraintsColl
    {
        [DataMember]
        public long AllCounts { get; set; }
        [DataMember]
        public string NextPageId { get; set; }
        [DataMember]
        public UsersInRoleSetConstraints[] AvailableOnes { get; set; }
    }

    /// <summary>
    /// Three keys can be filtered: the application and user as strings, and the profile type as an
    /// int.
    /// </summary>
    [DataContract]
    public class UserProfileSetConstraints
    {
        [DataMember]
        public ForeignKeyData<string> ApplicationIDWrap { get; set; }
        [DataMember]
        public ForeignKeyData<int> TypeIDWrap { get; set; }
        [DataMember]
        public ForeignKeyData<string> UserIDWrap { get; set; }
        [DataMember]
        public int ItemCount { get; set; }
    }

    /// <summary>
    /// Same pattern as UsersInRoleSetConstraintsColl, for UserProfile constraints.
    /// </summary>
    [DataContract]
    public class UserProfileSetConstraintsColl
    {
        [DataMember]
        public long AllCounts { get; set; }
        [DataMember]
        public string NextPageId { get; set; }
        [DataMember]
        public UserProfileSetConstraints[] AvailableOnes { get; set; }
    }

}

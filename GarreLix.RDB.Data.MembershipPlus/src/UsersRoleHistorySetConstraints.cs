/*
 * Defines filter sets for role-assignment history queries by operator, role and user, each held as
 * a foreign-key wrap, and a serializable collection of such sets with a total count and next-page
 * id. Each set derives a cache key from its wraps and compares with another by key values.
 */
using System;
using System.ServiceModel;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;

namespace GarreLix.RDB.Data.MembershipPlus
{
    [DataContract]
    public class UsersRoleHistorySetConstraints
    {
        private string _cacheKey;

        public string CacheKey
        {
            get 
            {
                if (_cacheKey == null)
                {
                    // Built on first read and then reused as is; an absent wrap leaves an empty
                    // segment, so operator key "a", no role and user key "c" give "a__c_".
                    _cacheKey = (OperatorIDWrap != null ? OperatorIDWrap.CacheKey : "") + "_" + (RoleIDWrap != null ? RoleIDWrap.CacheKey : "") + "_" + (UserIDWrap != null ? UserIDWrap.CacheKey : "") + "_";
                }

                return _cacheKey; 
            }
        }

        [DataMember]
        public ForeignKeyData<string> OperatorIDWrap
        { get; set; }

        [DataMember]
        public ForeignKeyData<int> RoleIDWrap
        { get; set; }
        
        [DataMember]
        public ForeignKeyData<string> UserIDWrap
        { get; set; }

        [DataMember]
        public int ItemCount
        { get; set; }

        public bool IsTheSameAs(UsersRoleHistorySetConstraints constraints)
        {
            // Only the three key values are compared, an absent wrap matching only an absent one;
            // ItemCount plays no part.
            return this.OperatorIDWrap?.KeyValue == constraints.OperatorIDWrap?.KeyValue 
                && this.RoleIDWrap?.KeyValue == constraints.RoleIDWrap?.KeyValue
                && this.UserIDWrap?.KeyValue == constraints.UserIDWrap?.KeyValue;
        }
    }

    [DataContract]
    public class UsersRoleHistorySetConstraintsColl
    {
        [DataMember]
        public Int64 AllCounts
        { get; set; }

        [DataMember]
        public string NextPageId
        { get; set; }

        [DataMember]
        public UsersRoleHistorySetConstraints[] AvailableOnes
        { get; set; }
    }
}

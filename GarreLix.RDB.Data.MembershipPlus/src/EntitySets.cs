/*
 * The entity sets: the page and block sizes that paged queries use, the filter and sorters, and
 * the fixed value lists of the entities' status fields.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GarreLix.RDB.Data.MembershipPlus
{

    [DataContract]
    public class UserSet
    {
        /// <summary>
        /// Defaults to 15 items a page unless PageSize_ is set. No range is checked, so 0 or a
        /// negative value is stored as given.
        /// </summary>
        private int _pageSize = 15;
        /// <summary>
        /// Defaults to 10. Like the page size, it is not checked.
        /// </summary>
        private int _pageBlockSize = 10;
        private string[] _StatusValues;

        /// <summary>
        /// The fixed list of values; the setter drops what it is given.
        /// </summary>
        [DataMember]
        public string[] StatusValues
        {
            get
            {
                // Created on the first read and reused afterwards. Every read of one instance
                // returns the same array, so a change to one of its elements shows on later reads.
                if (_StatusValues == null)
                    _StatusValues = new string[] { "Active", "Suspended", "Blocked" };
                return _StatusValues;
            }
            // Because the value is dropped, neither an assignment nor deserialized data replaces
            // "Active", "Suspended" and "Blocked".
            set { }
        }
        [DataMember]
        public int PageSize_ { get => _pageSize; set => _pageSize = value; }
        [DataMember]
        public int PageBlockSize { get => _pageBlockSize; set => _pageBlockSize = value; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string EntityName { get; set; }
        /// <summary>
        /// A long, so counts above int.MaxValue fit.
        /// </summary>
        [DataMember]
        public long EntityCount { get; set; }
        [DataMember]
        public string SetFilter { get; set; }
        [DataMember]
        public List<QToken> Sorters { get; set; }

        /// <summary>
        /// Fills in the display name and the entity name. Both stay writable, so a caller or
        /// received data can overwrite them.
        /// </summary>
        public UserSet()
        {
            this.Name = "Users Table";
            this.EntityName = "User";
        }
    }

    /// <summary>
    /// Has no status list; otherwise it matches UserSet member for member, with the same defaults
    /// of 15 and 10.
    /// </summary>
    [DataContract]
    public class RoleSet
    {
        private int _pageSize = 15;
        private int _pageBlockSize = 10;
        [DataMember]
        public int PageSize_ { get => _pageSize; set => _pageSize = value; }
        [DataMember]
        public int PageBlockSize { get => _pageBlockSize; set => _pageBlockSize = value; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string EntityName { get; set; }
        [DataMember]
        public long EntityCount { get; set; }
        [DataMember]
        public string SetFilter { get; set; }
        [DataMember]
        public List<QToken> Sorters { get; set; }

        public RoleSet()
        {
            // Name uses the plural table form, while EntityName matches the entity class Role.
            this.Name = "Roles Table";
            this.EntityName = "Role";
        }
    }

    [DataContract]
    public class UserAppMemberSet
    {
        private int _pageSize = 15;
        private int _pageBlockSize = 10;
        /// <summary>
        /// Backs MemberStatusValues and stays null until the first read.
        /// </summary>
        private string[] _MemberStatusValues;

        /// <summary>
        /// The fixed list of values; the setter drops what it is given.
        /// </summary>
        [DataMember]
        public string[] MemberStatusValues
        {
            get
            {
                // Same lazy creation as UserSet.StatusValues, but with "Pending" where UserSet has
                // "Suspended".
                if (_MemberStatusValues == null)
                    _MemberStatusValues = new string[] { "Active", "Pending", "Blocked" };
                return _MemberStatusValues;
            }
            // A received list is dropped here as well, so the three values above are what every
            // instance reports.
            set { }
        }
        [DataMember]
        public int PageSize_ { get => _pageSize; set => _pageSize = value; }
        [DataMember]
        public int PageBlockSize { get => _pageBlockSize; set => _pageBlockSize = value; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string EntityName { get; set; }
        [DataMember]
        public long EntityCount { get; set; }
        [DataMember]
        public string SetFilter { get; set; }
        [DataMember]
        public List<QToken> Sorters { get; set; }

        /// <summary>
        /// The table name is "UserAppMembers Table", while EntityName stays singular to match the
        /// UserAppMember class.
        /// </summary>
        public UserAppMemberSet()
        {
            this.Name = "UserAppMembers Table";
            this.EntityName = "UserAppMember";
        }
    }

    /// <summary>
    /// A plain set with no status list and the same defaults of 15 and 10.
    /// </summary>
    [DataContract]
    public class UsersInRoleSet
    {
        private int _pageSize = 15;
        private int _pageBlockSize = 10;
        [DataMember]
        public int PageSize_ { get => _pageSize; set => _pageSize = value; }
        [DataMember]
        public int PageBlockSize { get => _pageBlockSize; set => _pageBlockSize = value; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string EntityName { get; set; }
        [DataMember]
        public long EntityCount { get; set; }
        [DataMember]
        public string SetFilter { get; set; }
        [DataMember]
        public List<QToken> Sorters { get; set; }

        /// <summary>
        /// EntityName "UsersInRole" matches the entity class, and Name is the plural table form.
        /// </summary>
        public UsersInRoleSet()
        {
            this.Name = "UsersInRoles Table";
            this.EntityName = "UsersInRole";
        }
    }

    /// <summary>
    /// A plain set with the same defaults and no status list.
    /// </summary>
    [DataContract]
    public class UserProfileSet
    {
        private int _pageSize = 15;
        private int _pageBlockSize = 10;
        [DataMember]
        public int PageSize_ { get => _pageSize; set => _pageSize = value; }
        [DataMember]
        public int PageBlockSize { get => _pageBlockSize; set => _pageBlockSize = value; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string EntityName { get; set; }
        [DataMember]
        public long EntityCount { get; set; }
        [DataMember]
        public string SetFilter { get; set; }
        [DataMember]
        public List<QToken> Sorters { get; set; }

        public UserProfileSet()
        {
            this.Name = "UserProfiles Table";
            this.EntityName = "UserProfile";
        }
    }

    /// <summary>
    /// A plain set with the same defaults and no status list.
    /// </summary>
    [DataContract]
    public class UsersRoleHistorySet
    {
        private int _pageSize = 15;
        private int _pageBlockSize = 10;
        [DataMember]
        public int PageSize_ { get => _pageSize; set => _pageSize = value; }
        [DataMember]
        public int PageBlockSize { get => _pageBlockSize; set => _pageBlockSize = value; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string EntityName { get; set; }
        [DataMember]
        public long EntityCount { get; set; }
        [DataMember]
        public string SetFilter { get; set; }
        [DataMember]
        public List<QToken> Sorters { get; set; }

        public UsersRoleHistorySet()
        {
            this.Name = "UsersRoleHistories Table";
            this.EntityName = "UsersRoleHistory";
        }
    }

    /// <summary>
    /// A plain set for Communication entities. It offers no list of values for any field.
    /// </summary>
    [DataContract]
    public class CommunicationSet
    {
        private int _pageSize = 15;
        private int _pageBlockSize = 10;
        [DataMember]
        public int PageSize_ { get => _pageSize; set => _pageSize = value; }
        [DataMember]
        public int PageBlockSize { get => _pageBlockSize; set => _pageBlockSize = value; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string EntityName { get; set; }
        [DataMember]
        public long EntityCount { get; set; }
        [DataMember]
        public string SetFilter { get; set; }
        [DataMember]
        public List<QToken> Sorters { get; set; }

        public CommunicationSet()
        {
            // Name and EntityName follow the same plural-table and singular-entity pattern as the
            // other sets.
            this.Name = "Communications Table";
            this.EntityName = "Communication";
        }
    }

    /// <summary>
    /// A plain set for CommunicationType entities with the same defaults.
    /// </summary>
    [DataContract]
    public class CommunicationTypeSet
    {
        private int _pageSize = 15;
        private int _pageBlockSize = 10;
        [DataMember]
        public int PageSize_ { get => _pageSize; set => _pageSize = value; }
        [DataMember]
        public int PageBlockSize { get => _pageBlockSize; set => _pageBlockSize = value; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string EntityName { get; set; }
        [DataMember]
        public long EntityCount { get; set; }
        [DataMember]
        public string SetFilter { get; set; }
        [DataMember]
        public List<QToken> Sorters { get; set; }

        public CommunicationTypeSet()
        {
            // EntityName matches the CommunicationType class and the CommunicationType member of
            // EntitySetType.
            this.Name = "CommunicationTypes Table";
            this.EntityName = "CommunicationType";
        }
    }

}

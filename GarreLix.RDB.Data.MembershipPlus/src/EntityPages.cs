/*
 * Page blocks for paged browsing: a block holds a run of pages, and each page its zero-based
 * index, its first and last item and a last-page flag.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GarreLix.RDB.Data.MembershipPlus
{

    /// <summary>
    /// A block of Application_ pages. BlockCount and IsLastBlock are carried as the sender sets
    /// them; nothing here derives them.
    /// </summary>
    [DataContract]
    public class Application_PageBlock
    {
        [DataMember]
        public int BlockCount { get; set; }
        [DataMember]
        public bool IsLastBlock { get; set; }
        [DataMember]
        public Application_Page[] Pages { get; set; }
    }

    [DataContract]
    public class Application_Page
    {
        /// <summary>
        /// Zero-based, set by the constructor or through Index_.
        /// </summary>
        private int _index;

        [DataMember]
        public int Index_ { get => _index; set => _index = value; }
        /// <summary>
        /// Always one more than Index_, as text: Index_ 0 gives "1" and Index_ 9 gives "10". The
        /// setter drops its value, so a PageNumber received in data is ignored and recomputed from
        /// Index_.
        /// </summary>
        [DataMember]
        public string PageNumber { get => (this.Index_ + 1).ToString(); set { } }
        /// <summary>
        /// Only the first and last items travel with the page. Items has no DataMember, so it is
        /// left out when the page is serialized.
        /// </summary>
        [DataMember]
        public Application_ FirstItem { get; set; }
        [DataMember]
        public Application_ LastItem { get; set; }
        [DataMember]
        public bool IsLastPage { get; set; }
        public List<Application_> Items { get; set; }

        public Application_Page(int idx)
        {
            this._index = idx;
        }
    }

    /// <summary>
    /// Same shape as Application_PageBlock, for CommunicationType pages.
    /// </summary>
    [DataContract]
    public class CommunicationTypePageBlock
    {
        [DataMember]
        public int BlockCount { get; set; }
        [DataMember]
        public bool IsLastBlock { get; set; }
        [DataMember]
        public CommunicationTypePage[] Pages { get; set; }
    }

    [DataContract]
    public class CommunicationTypePage
    {
        private int _index;

        [DataMember]
        public int Index_ { get => _index; set => _index = value; }
        /// <summary>
        /// Same derivation as Application_Page: Index_ 4 reads as "5".
        /// </summary>
        [DataMember]
        public string PageNumber { get => (this.Index_ + 1).ToString(); set { } }
        [DataMember]
        public CommunicationType FirstItem { get; set; }
        [DataMember]
        public CommunicationType LastItem { get; set; }
        [DataMember]
        public bool IsLastPage { get; set; }
        /// <summary>
        /// Not serialized, like Application_Page.Items.
        /// </summary>
        public List<CommunicationType> Items { get; set; }

        public CommunicationTypePage(int idx)
        {
            this._index = idx;
        }
    }

    /// <summary>
    /// Same shape again, for UsersInRole pages.
    /// </summary>
    [DataContract]
    public class UsersInRolePageBlock
    {
        [DataMember]
        public int BlockCount { get; set; }
        [DataMember]
        public bool IsLastBlock { get; set; }
        [DataMember]
        public UsersInRolePage[] Pages { get; set; }
    }

    [DataContract]
    public class UsersInRolePage
    {
        private int _index;

        [DataMember]
        public int Index_ { get => _index; set => _index = value; }
        [DataMember]
        public string PageNumber { get => (this.Index_ + 1).ToString(); set { } }
        [DataMember]
        public UsersInRole FirstItem { get; set; }
        [DataMember]
        public UsersInRole LastItem { get; set; }
        [DataMember]
        public bool IsLastPage { get; set; }
        /// <summary>
        /// Kept only on the local instance and never sent.
        /// </summary>
        public List<UsersInRole> Items { get; set; }

        public UsersInRolePage(int idx)
        {
            this._index = idx;
        }
    }

}

/*
 * Defines the serializable data contracts for a membership database: update results, descriptors
 * for whole entity sets with their paging settings, page and page-block containers, query tokens,
 * and a DBInformation aggregate. Each set descriptor builds a cache key from its page size, page
 * block size and filter text. Each page turns its zero-based index into a one-based page number.
 * DBInformation creates its set descriptors and its root-entity list only when they are first
 * read. After that it hands back the same instances until a setter replaces them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ComponentModel.DataAnnotations;

namespace GarreLix.RDB.Data.MembershipPlus
{
    /// <summary>
    /// Result of a User update. It carries two integer status codes plus the updated record and a
    /// conflicting record, and either record may be null.
    /// </summary>
    [DataContractAttribute]
    public class UserUpdateResult: IUpdateResult
    {
        private int _opStatus;
        private int _relatedOpStatus;

        [DataMemberAttribute]
        public int OpStatus { get => _opStatus; set => _opStatus = value; }
        [DataMemberAttribute]
        public int RelatedOpStatus { get => _relatedOpStatus; set => _relatedOpStatus = value; }
        [DataMemberAttribute]
        public User UpdatedItem { get; set; }
        [DataMemberAttribute]
        public User ConflictItem { get; set; }
        /// <summary>
        /// Not a data member, so it is computed on each read and never serialized. It gives the
        /// literal "NULL" when there is no updated item, and otherwise whatever User.ToString
        /// returns.
        /// </summary>
        public string EntityInfo { get => UpdatedItem != null ? UpdatedItem.ToString() : "NULL"; }    
    } // public class UserUpdateResult 

    /// <summary>
    /// Describes the UserProfileTypes set for paging. It holds the page size, the number of pages
    /// per block, an optional filter and sort tokens, the known pages, and a separately assigned
    /// window of pages.
    /// </summary>
    [DataContractAttribute]
    public class UserProfileTypeSet
    {
        /// <summary>
        /// These defaults (15 items per page, 10 pages per block) apply only to instances built
        /// with new. The data-contract serializer skips field initializers, so a deserialized
        /// instance takes whatever values were sent.
        /// </summary>
        private int _pageSize = 15;
        private int _pageBlockSize = 10;

        private string[] _SerializeTypeValues;
        private bool _doesSetExist;
        private bool _syncTimeStampFieldExist;
        private long _entityCount;
        private List<UserProfileTypePage> _pages = new List<UserProfileTypePage>();

        
        /// <summary>
        /// Not initialized, so it stays null until a caller assigns a list.
        /// </summary>
        private List<UserProfileTypePage> _pagesWindow;

        [DataMemberAttribute]
        public string[] SerializeTypeValues
        {
            // Fills in the four fixed type names on the first read when the field is null. This
            // covers both new and deserialized instances.
            get 
            {
                if (this._SerializeTypeValues is null)
                    this._SerializeTypeValues = new string[] {"String", "Xml", "Binary", "ProviderSpecific"};
                return this._SerializeTypeValues;
            }
            // The setter discards its value, so assigning from code or from deserialization leaves
            // the getter's list unchanged.
            set 
            {
                ;
            }
        }
        [DataMemberAttribute]
        public int PageSize_ { get => _pageSize; set => _pageSize = value; }
        [DataMemberAttribute]
        public int PageBlockSize { get => _pageBlockSize; set => _pageBlockSize = value; }
        /// <summary>
        /// Has no data-member attribute, so it is not serialized. On the receiving side it stays
        /// null unless something assigns it there.
        /// </summary>
        public string NameSpace { get; set; }
        [DataMemberAttribute]
        public string SetKindName { get; set; }
        [DataMemberAttribute]
        public string Name { get; set; }
        [DataMemberAttribute]
        public string EntityName { get; set; }
        [DataMemberAttribute]
        public bool DoesSetExist { get => _doesSetExist; set => _doesSetExist = value; }
        [DataMemberAttribute]
        public bool HasSyncTimeStampField { get => _syncTimeStampFieldExist; set => _syncTimeStampFieldExist = value; }
        [DataMemberAttribute]
        public long EntityCount { get => _entityCount; set => _entityCount = value; }
        [DataMemberAttribute]
        public string SetFilter { get; set; }
        [DataMemberAttribute]
        public List<QToken> Sorters { get; set; }
        [DataMemberAttribute]
        public List<UserProfileTypePage> Pages { get => _pages; set => _pages = value; }
        [DataMemberAttribute]
        public List<UserProfileTypePage> PagesWindow { get => _pagesWindow; set => _pagesWindow = value; }

        /// <summary>
        /// Joins page size, page block size and filter with dots. With the defaults and no filter
        /// this gives "15.10."; with filter "x" it gives "15.10.x". Sorters and pages do not affect
        /// the key.
        /// </summary>
        public string CacheKey
        {
            get 
            {
                return this.PageSize_.ToString() + "." + this.PageBlockSize.ToString() + "." + (this.SetFilter != null ? this.SetFilter : "");
            }
        }

        /// <summary>
        /// Sets the schema, display name and entity name, and starts an empty page list.
        /// </summary>
        public UserProfileTypeSet()
        {
            this.NameSpace = "dbo";
            this.Name = "UserProfileTypes Table";
            this.EntityName = "UserProfileType";

            this._pages = new List<UserProfileTypePage>();

        }

    } // public class UserProfileTypeSet


    /// <summary>
    /// Describes the Applications set. It has the same paging fields and cache-key rule as
    /// UserProfileTypeSet, minus the serialize-type list.
    /// </summary>
    [DataContractAttribute]
    public class Application_Set
    {
        private int _pageSize = 15;
        private int _pageBlockSize = 10;

        private bool _doesSetExist;
        private bool _syncTimeStampFieldExist;
        private long _entityCount;
        private List<Application_Page> _pages = new List<Application_Page>();

        
        /// <summary>
        /// Null until assigned; nothing in this class fills it.
        /// </summary>
        private List<Application_Page> _pagesWindow;

        [DataMemberAttribute]
        public int PageSize_ { get => _pageSize; set => _pageSize = value; }
        [DataMemberAttribute]
        public int PageBlockSize { get => _pageBlockSize; set => _pageBlockSize = value; }
        public string NameSpace { get; set; }
        [DataMemberAttribute]
        public string SetKindName { get; set; }
        [DataMemberAttribute]
        public string Name { get; set; }
        [DataMemberAttribute]
        public string EntityName { get; set; }
        [DataMemberAttribute]
        public bool DoesSetExist { get => _doesSetExist; set => _doesSetExist = value; }
        [DataMemberAttribute]
        public bool HasSyncTimeStampField { get => _syncTimeStampFieldExist; set => _syncTimeStampFieldExist = value; }
        [DataMemberAttribute]
        public long EntityCount { get => _entityCount; set => _entityCount = value; }
        [DataMemberAttribute]
        public string SetFilter { get; set; }
        [DataMemberAttribute]
        public List<QToken> Sorters { get; set; }
        [DataMemberAttribute]
        public List<Application_Page> Pages { get => _pages; set => _pages = value; }
        [DataMemberAttribute]
        public List<Application_Page> PagesWindow { get => _pagesWindow; set => _pagesWindow = value; }

        /// <summary>
        /// Same format as the other set: page size, block size and filter joined by dots. For
        /// example, 20, 5 and a null filter give "20.5.".
        /// </summary>
        public string CacheKey
        {
            get 
            {
                return this.PageSize_.ToString() + "." + this.PageBlockSize.ToString() + "." + (this.SetFilter != null ? this.SetFilter : "");
            }
        }

        /// <summary>
        /// Sets the schema, display name and entity name, and starts an empty page list.
        /// </summary>
        public Application_Set()
        {
            this.NameSpace = "dbo";
            this.Name = "Applications Table";
            this.EntityName = "Application_";

            this._pages = new List<Application_Page>();

        }

    } // public class Application_Set


    /// <summary>
    /// Pairs one entity set type with an array of related set types. Both are plain serialized
    /// properties with no checks.
    /// </summary>
    [DataContractAttribute]
    public class EntitySetRelation
    {
        [DataMemberAttribute]
        public EntitySetType SetType { get; set; }
        [DataMemberAttribute]
        public EntitySetType[] RelatedSets { get; set; }

    } // public class EntitySetRelation


    /// <summary>
    /// Wraps a single foreign key value of any type so it can be serialized and used as a cache
    /// key.
    /// </summary>
    [DataContractAttribute]
    public class ForeignKeyData<T>
    {
        [DataMemberAttribute]
        public T KeyValue { get; set; }

        /// <summary>
        /// Returns "null" only when KeyValue is a null reference or an empty nullable. For a
        /// non-nullable value type the test always passes, so a default int gives "0".
        /// </summary>
        public string CacheKey
        {
            get 
            {
                 if (this.KeyValue != null)
                    return this.KeyValue.ToString();
                 else
                    return "null";
            }
        }

    } // public class ForeignKeyData<T>


    /// <summary>
    /// Pairs an index with an item count; neither is checked against any range.
    /// </summary>
    [DataContractAttribute]
    public class ConstraintsPtr
    {
        /// <summary>
        /// Starts at -1 for instances built with new. A deserialized instance gets the sent value
        /// instead.
        /// </summary>
        private int _fkeysIndex = -1;

        [DataMemberAttribute]
        public int FkeysIndex { get => _fkeysIndex; set => _fkeysIndex = value; }
        [DataMemberAttribute]
        public int ItemCount { get; set; }

    } // public class ConstraintsPtr


    /// <summary>
    /// Names one foreign key property of a root entity: its type name, its property name, and
    /// whether it accepts null.
    /// </summary>
    [DataContractAttribute]
    public class RootFKInfo
    {
        [DataMemberAttribute]
        public string PropType { get; set; }
        [DataMemberAttribute]
        public string PropName { get; set; }
        [DataMemberAttribute]
        public bool PropNullable { get; set; }

    } // public class RootFKInfo


    /// <summary>
    /// One entry in DBInformation.RootEntities: an entity name, a flag, and the foreign keys listed
    /// for it.
    /// </summary>
    [DataContractAttribute]
    public class RootEntityInfo
    {
        [DataMemberAttribute]
        public string EntityName { get; set; }
        [DataMemberAttribute]
        public bool TrueRoot { get; set; }
        [DataMemberAttribute]
        public RootFKInfo[] Fkeys { get; set; }

    } // public class RootEntityInfo


    /// <summary>
    /// Aggregate handed out as a whole. Each of its four sets and the root-entity list is created
    /// on first read when null, so callers never receive null from these getters.
    /// </summary>
    [DataContractAttribute]
    public class DBInformation
    {

        private RootEntityInfo[] _rootEntities;
        private Application_Set _Application_s;
        private CommunicationTypeSet _CommunicationTypes;
        private UserProfileTypeSet _UserProfileTypes;
        private UserSet _Users;

        [DataMemberAttribute]
        public bool IsDBUserPersistable { get; set; }
        [DataMemberAttribute]
        public bool IsDBUserLoaded { get; set; }
        /// <summary>
        /// Builds the list once and caches it. Later reads return the same array until the setter
        /// replaces it; assigning null makes the next read rebuild the default list.
        /// </summary>
        [DataMemberAttribute]
        public RootEntityInfo[] RootEntities
        {
            get 
            { 
                if (this._rootEntities == null)
                {
                    List<RootEntityInfo> rinfos = new List<RootEntityInfo>();
                    // A single scratch list is reused for every entity. ToArray copies it into
                    // each entity's own array, and Clear empties it for the next entity. Every
                    // entity built here ends up with an empty Fkeys array.
                    List<RootFKInfo> rinfosFk = new List<RootFKInfo>();

                    RootEntityInfo rinfo;

                    // All four built-in entries are marked TrueRoot, and they are added in this
                    // order: Application_, CommunicationType, UserProfileType, User.
                    rinfo = new RootEntityInfo { EntityName = "Application_", TrueRoot = true };
                    rinfo.Fkeys = rinfosFk.ToArray(); 
                    rinfosFk.Clear();
                    rinfos.Add(rinfo);
                    rinfo = new RootEntityInfo { EntityName = "CommunicationType", TrueRoot = true };
                    rinfo.Fkeys = rinfosFk.ToArray(); 
                    rinfosFk.Clear();
                    rinfos.Add(rinfo);
                    rinfo = new RootEntityInfo { EntityName = "UserProfileType", TrueRoot = true };
                    rinfo.Fkeys = rinfosFk.ToArray(); 
                    rinfosFk.Clear();
                    rinfos.Add(rinfo);
                    rinfo = new RootEntityInfo { EntityName = "User", TrueRoot = true };
                    rinfo.Fkeys = rinfosFk.ToArray(); 
                    rinfosFk.Clear();
                    rinfos.Add(rinfo);



                    this._rootEntities = rinfos.ToArray();
                }
                return this._rootEntities; 
            }
            set => this._rootEntities = value;
        }
        [DataMemberAttribute]
        public Application_Set Application_s
        {
            // Creating the set on first read also restores one after deserialization leaves the
            // field null, or after a caller assigns null. The other three set getters follow the
            // same rule.
            get 
            { 
                if (this._Application_s is null)
                    this._Application_s = new Application_Set();
                return this._Application_s; 
            }
            set => this._Application_s = value;
        }
        [DataMemberAttribute]
        public CommunicationTypeSet CommunicationTypes
        {
            get 
            { 
                if (this._CommunicationTypes is null)
                    this._CommunicationTypes = new CommunicationTypeSet();
                return this._CommunicationTypes; 
            }
            set => this._CommunicationTypes = value;
        }
        [DataMemberAttribute]
        public UserProfileTypeSet UserProfileTypes
        {
            get 
            { 
                if (this._UserProfileTypes is null)
                    this._UserProfileTypes = new UserProfileTypeSet();
                return this._UserProfileTypes; 
            }
            set => this._UserProfileTypes = value;
        }
        [DataMemberAttribute]
        public UserSet Users
        {
            get 
            { 
                if (this._Users is null)
                    this._Users = new UserSet();
                return this._Users; 
            }
            set => this._Users = value;
        }

    } // public class DBInformation


    /// <summary>
    /// Groups UserProfile pages into one block. It holds a count, a last-block flag and the page
    /// array.
    /// </summary>
    [DataContractAttribute]
    public class UserProfilePageBlock
    {
        private int _blockCount;

        [DataMemberAttribute]
        public int BlockCount { get => _blockCount; set => _blockCount = value; }
        [DataMemberAttribute]
        public bool IsLastBlock { get; set; }
        [DataMemberAttribute]
        public UserProfilePage[] Pages { get; set; }

    } // public class UserProfilePageBlock


    /// <summary>
    /// One page of UserProfile rows, identified by a zero-based index. The first and last items are
    /// serialized, but the full item list is not.
    /// </summary>
    [DataContractAttribute]
    public class UserProfilePage
    {
        private int _index;

        [DataMemberAttribute]
        public int Index_ { get => _index; set => _index = value; }
        /// <summary>
        /// Derived from the index: Index_ 0 gives "1" and Index_ 4 gives "5". The empty setter lets
        /// the serializer write the member while ignoring any incoming value.
        /// </summary>
        [DataMemberAttribute]
        public string PageNumber { get => (this.Index_ + 1).ToString(); set { } }
        [DataMemberAttribute]
        public UserProfile FirstItem { get; set; }
        [DataMemberAttribute]
        public UserProfile LastItem { get; set; }
        [DataMemberAttribute]
        public bool IsLastPage { get; set; }
        /// <summary>
        /// Has no data-member attribute, so only FirstItem and LastItem reach the other side of the
        /// wire.
        /// </summary>
        public List<UserProfile> Items { get; set; }

        /// <summary>
        /// The only constructor requires an index. Code that builds a page with new must pass one,
        /// while the data-contract serializer creates instances without calling it.
        /// </summary>
        public UserProfilePage(int idx)
        {
            this._index = idx;
        }

    } // public class UserProfilePage


    /// <summary>
    /// One token in a query: a type, a name, display text and two flags. Tokens serve as sorters in
    /// the set descriptors and as filter and order parts in QueryExpresion.
    /// </summary>
    [DataContractAttribute]
    public class QToken
    { 
        /// <summary>
        /// Starts as an empty string rather than null for instances built with new.
        /// </summary>
        private string _tkType = "";    
        private bool _isExternal;
        private bool _isEntityAccess;

        [DataMemberAttribute]
        public string TkType { get => _tkType; set => _tkType = value; }
        [DataMemberAttribute]
        public string TkName { get; set; }
        [DataMemberAttribute]
        public string DisplayAs { get; set; }
        [DataMemberAttribute]
        public bool IsExternal { get => _isExternal; set => _isExternal = value; }
        [DataMemberAttribute]
        public bool IsEntityAccess { get => _isEntityAccess; set => _isEntityAccess = value; }

    } // public class QToken


    /// <summary>
    /// Options offered at one point in an expression. It holds a hint, the current expression text,
    /// a quote flag, a closable flag, and a list of candidate tokens.
    /// </summary>
    [DataContractAttribute]
    public class TokenOptions
    {  
        private bool _quoteVal;

        [DataMemberAttribute]
        public string Hint { get; set; }
        [DataMemberAttribute]
        public string CurrentExpr { get; set; }
        [DataMemberAttribute]
        public bool QuoteVal { get => _quoteVal; set => _quoteVal = value; }
        [DataMemberAttribute]
        public bool CanBeClosed { get; set; }
        [DataMemberAttribute]
        public List<QToken> Options { get; set; }

    } // public class TokenOptions


    [DataContractAttribute]
    public class QueryExpresion
    {
        /// <summary>
        /// Builds the key by appending each filter token name and then each order token name, each
        /// followed by a colon. Filter [a, b] with order [c] gives "a:b:c:". A null list adds
        /// nothing, and a null name adds just ":".
        /// </summary>
        public string CacheKey
        {
            get
            {
                string strkey = "";

                if (this.FilterTks != null)
                {
                    foreach (QToken qt in this.FilterTks)
                    {
                        strkey += qt.TkName + ":";
                    }
                }

                if (this.OrderTks != null)
                {
                    foreach (QToken qt in this.OrderTks)
                    {
                        strkey += qt.TkName + ":";
                    }
                }

                return strkey;
            }
        }

        [DataMemberAttribute]
        public List<QToken> FilterTks { get; set; }
        [DataMemberAttribute]
        public List<QToken> OrderTks { get; set; }

    } // public class QueryExpresion


    /// <summary>
    /// Groups UsersRoleHistory pages into one block, using the same layout as the UserProfile page
    /// block.
    /// </summary>
    [DataContractAttribute]
    public class UsersRoleHistoryPageBlock
    {
        private int _blockCount;

        [DataMemberAttribute]
        public int BlockCount { get => _blockCount; set => _blockCount = value; }
        [DataMemberAttribute]
        public bool IsLastBlock { get; set; }
        [DataMemberAttribute]
        public UsersRoleHistoryPage[] Pages { get; set; }

    } // public class UsersRoleHistoryPageBlock


    /// <summary>
    /// One page of UsersRoleHistory rows. It follows the same index, page-number and serialization
    /// rules as UserProfilePage.
    /// </summary>
    [DataContractAttribute]
    public class UsersRoleHistoryPage
    {
        private int _index;

        [DataMemberAttribute]
        public int Index_ { get => _index; set => _index = value; }
        /// <summary>
        /// One-based text form of Index_; Index_ 2 gives "3". Any incoming value is ignored.
        /// </summary>
        [DataMemberAttribute]
        public string PageNumber { get => (this.Index_ + 1).ToString(); set { } }
        [DataMemberAttribute]
        public UsersRoleHistory FirstItem { get; set; }
        [DataMemberAttribute]
        public UsersRoleHistory LastItem { get; set; }
        [DataMemberAttribute]
        public bool IsLastPage { get; set; }
        public List<UsersRoleHistory> Items { get; set; }

        public UsersRoleHistoryPage(int idx)
        {
            this._index = idx;
        }

    } // public class UsersRoleHistoryPage


    /// <summary>
    /// Groups UserProfileType pages into one block: a count, a last-block flag and the pages.
    /// </summary>
    [DataContractAttribute]
    public class UserProfileTypePageBlock
    {
        private int _blockCount;

        [DataMemberAttribute]
        public int BlockCount { get => _blockCount; set => _blockCount = value; }
        [DataMemberAttribute]
        public bool IsLastBlock { get; set; }
        [DataMemberAttribute]
        public UserProfileTypePage[] Pages { get; set; }

    } // public class UserProfileTypePageBlock


    /// <summary>
    /// One page of UserProfileType rows. This is the element type of UserProfileTypeSet.Pages and
    /// PagesWindow.
    /// </summary>
    [DataContractAttribute]
    public class UserProfileTypePage
    {
        private int _index;

        [DataMemberAttribute]
        public int Index_ { get => _index; set => _index = value; }
        /// <summary>
        /// One-based text form of Index_, and incoming values are ignored. Index_ 9 gives "10".
        /// </summary>
        [DataMemberAttribute]
        public string PageNumber { get => (this.Index_ + 1).ToString(); set { } }
        [DataMemberAttribute]
        public UserProfileType FirstItem { get; set; }
        [DataMemberAttribute]
        public UserProfileType LastItem { get; set; }
        [DataMemberAttribute]
        public bool IsLastPage { get; set; }
        /// <summary>
        /// Not serialized, so a received page carries only its boundary items and flags.
        /// </summary>
        public List<UserProfileType> Items { get; set; }

        public UserProfileTypePage(int idx)
        {
            this._index = idx;
        }

    } // public class UserProfileTypePage

} // namespace GarreLix.RDB.Data.MembershipPlus

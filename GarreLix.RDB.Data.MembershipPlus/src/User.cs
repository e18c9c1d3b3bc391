/*
 * Defines a serializable user record that tracks, field by field, which values have been edited
 * since it was loaded. Each editable property setter stores a new value and, unless IsInitializing
 * is true, raises that field's Is...Modified flag; ID, CreateOn and Username have no flag.
 * MergeChanges, UpdateChanges, NormalizeValues and ShallowCopy all read or write these flags
 * together with IsPersisted and IsEntityChanged, so bulk loading should run with IsInitializing
 * set. Child collections are created empty when first read. Equality comes in two forms: by ID in
 * IsEntityIdentical, and by Username in IsEntityTheSame.
 */
namespace GarreLix.RDB.Data.MembershipPlus
{
	using System;

	using System.Collections.Generic;
    using System.Runtime.Serialization;
    using System.ComponentModel.DataAnnotations;



    /// <summary>
    /// Only members marked DataMember are serialized, so CacheKey, IsInitializing,
    /// IsOperationHandled and the ...Enum properties do not travel with the object.
    /// </summary>
    [DataContract]
	public class User : IDbEntity
	{
		
		public bool IsOperationHandled;
		/// <summary>
		/// ShallowCopy sets this, and MergeChanges reads it on the target to choose between a
		/// field-by-field merge and a full overwrite.
		/// </summary>
		private bool _isPersisted;
		/// <summary>
		/// While true, property setters store values without raising their modification flags.
		/// NormalizeValues and ShallowCopy switch it on for their duration.
		/// </summary>
		private bool _isInitializing;
		/// <summary>
		/// The DistinctString getter fills this on first read, and null means not yet computed.
		/// Once cached, it is not recomputed when Username later changes.
		/// </summary>
		private string _distinctString;
		private bool _isDeleted;
		private string _ID;
		private string _Password;
		/// <summary>
		/// Each editable value field is paired with an _is...Modified flag that its setter raises.
		/// The flags for TimeZone, the attempt counters and the dates are declared further down,
		/// apart from their values.
		/// </summary>
		private bool _isPasswordModified;
		private string _PasswordFormat;
		private bool _isPasswordFormatModified;
		private string _PasswordQuestion;
		private bool _isPasswordQuestionModified;
		private string _PasswordAnswer;
		private bool _isPasswordAnswerModified;
		private string _PasswordSalt;
		private bool _isPasswordSaltModified;
		private string _FirstName;
		private bool _isFirstNameModified;
		private string _LastName;
		private bool _isLastNameModified;
		private string _Username;
		private string _Email;
		private bool _isEmailModified;
		private bool _IsAnonymous;
		private bool _isIsAnonymousModified;
		private bool _IsApproved;
		private bool _isIsApprovedModified;
		private string _Status;
		private bool _isStatusModified;
		private bool _isTimeZoneModified;
		private bool _isFailedPasswordAnswerAttemptCountModified;
		private bool _isFailedPasswordAnswerAttemptWindowStartModified;
		private bool _isFailedPasswordAttemptCountModified;
		private bool _isFailedPasswordAttemptWindowStartModified;
		private bool _isLastLoginDateModified;
		private bool _isLastPasswordChangedDateModified;
		/// <summary>
		/// Starts at -1. Only the UpdateIndex property reads or writes it in this class.
		/// </summary>
		private int _updateIndex = -1;
		/// <summary>
		/// Starts true, so a freshly constructed User counts as changed until ShallowCopy,
		/// UpdateChanges or a caller resets it.
		/// </summary>
		private bool _isEntityChanged = true;
		/// <summary>
		/// default(DateTime) is DateTime.MinValue until a value is assigned.
		/// </summary>
		private DateTime _CreateOn = default(DateTime);
		private int? _TimeZone = default(int?);
		private int? _FailedPasswordAnswerAttemptCount = default(int?);
		private DateTime? _FailedPasswordAnswerAttemptWindowStart = default(DateTime?);
		private int? _FailedPasswordAttemptCount = default(int?);
		private DateTime? _FailedPasswordAttemptWindowStart = default(DateTime?);
		private DateTime? _LastLoginDate = default(DateTime?);
		private DateTime? _LastPasswordChangedDate = default(DateTime?);



		/// <summary>
		/// Child collection backing fields; each property getter replaces a null field with a new
		/// empty set, so those getters never return null.
		/// </summary>
		private CommunicationSet _Communications;
 
		private UserAppMemberSet _UserAppMembers;
 
		private UserDetailSet _UserDetails;
 
		private UserProfileSet _UserProfiles;
 
		/// <summary>
		/// Two distinct UsersInRoleSet collections are kept side by side; neither is filled from
		/// the other.
		/// </summary>
		private UsersInRoleSet _UsersInRole_UserIDs;
 
		private UsersInRoleSet _UsersInRole_AdminIDs;
 
		/// <summary>
		/// Two distinct UsersRoleHistorySet collections, kept separately in the same way as the
		/// role sets above.
		/// </summary>
		private UsersRoleHistorySet _UsersRoleHistory_UserIDs;
 
		private UsersRoleHistorySet _UsersRoleHistory_OperatorIDs;


		/// <summary>
		/// Unique key for caching that is based on the entity type and its singular natural key / unique identifier
		/// </summary>
        public string CacheKey
        {
            // The key is just ID, so two User objects with the same ID share a cache key. It is
            // null while ID is unset.
            get
            {
            	return this.ID;
            }
        }

		[DataMember]
		public bool IsPersisted
		{
			get { return _isPersisted; }
			set { _isPersisted = value; }
		}
		
		public bool IsInitializing
		{
			get { return _isInitializing; }
			set { _isInitializing = value; }
		}
        
        
       	[DataMember]
       	public int UpdateIndex
       	{
       		get { return _updateIndex; }
       		set { _updateIndex = value; }
       	}
       
		
        [DataMember]
        public string DistinctString 
        {
        	// Computes the value on first read and caches it. A value assigned through the setter
        	// is returned as is and is never recomputed.
        	get
        	{
        		if (_distinctString == null){
        			// Example: a Username of "  alice " yields "alice".
        			_distinctString = GetDistinctString(true);
        		}
        		return _distinctString; 
        	}
        	set
        	{
        		_distinctString = value;
        	}
        }
        
        
        
        /// <summary>
        /// The result is the trimmed Username alone; the ShowPathInfo argument does not change it.
        /// Username must be non-null here or Trim throws NullReferenceException. After
        /// NormalizeValues, a null Username becomes "" and yields "".
        /// </summary>
        private string GetDistinctString(bool ShowPathInfo)
        {
		
                return string.Format("{0}",
                                     this.Username.Trim()
                             );
        }
        

		[DataMember]
		public bool IsEntityChanged
		{
			get { return _isEntityChanged; }
			set { _isEntityChanged = value; }
		}
		
		[DataMember]
		public bool IsDeleted
		{
			get { return _isDeleted; }
			set { _isDeleted = value; }
		}


		/// <summary>
		/// Primary key. Its setter raises no modification flag, so UpdateChanges never compares it
		/// and the persisted branch of MergeChanges never copies it.
		/// </summary>
		[DataMember(IsRequired=true)]
		[Editable(false)]
		[Key()]
		public string ID
		{
			get
			{
				return _ID;
			}
			set
			{
				if (_ID != value)
				{
 					_ID = value; 
				}
			}
		}
		/// <summary>
		/// The StringLength, Required and Editable attributes only take effect when a
		/// DataAnnotations validator checks the object; the setter itself accepts any length and
		/// null.
		/// </summary>
		[StringLength(128)]
		[DataMember(IsRequired=true)]
		[Editable(true)]
		[Required()]
		public string Password
		{
			get
			{
				return _Password;
			}
			set
			{
				// Only a real change counts: assigning the current value leaves IsPasswordModified
				// untouched, and no setter ever clears a flag once raised.
				if (_Password != value)
				{
 					_Password = value; 
 					// Suppressed during initialization so that loading or copying values does not
 					// look like a user edit.
 					if (!IsInitializing)
 						IsPasswordModified = true;
				}
			}
		}

		/// <summary>
		/// Public and writable. MergeChanges and UpdateChanges set it directly in addition to the
		/// setter, and MergeChanges can also copy false into it.
		/// </summary>
		[DataMember]
		public bool IsPasswordModified
		{
			get { return _isPasswordModified; }
			set { _isPasswordModified = value; }
		}


		/// <summary>
		/// Required and limited to 50 characters by annotation. NormalizeValues turns null into "",
		/// which also passes a Required check only if that validator allows empty strings.
		/// </summary>
		[DataMember(IsRequired=true)]
		[Required()]
		[StringLength(50)]
		[Editable(true)]
		public string PasswordFormat
		{
			get
			{
				return _PasswordFormat;
			}
			set
			{
				if (_PasswordFormat != value)
				{
 					_PasswordFormat = value; 
 					if (!IsInitializing)
 						IsPasswordFormatModified = true;
				}
			}
		}

		[DataMember]
		public bool IsPasswordFormatModified
		{
			get { return _isPasswordFormatModified; }
			set { _isPasswordFormatModified = value; }
		}


		/// <summary>
		/// Optional: NormalizeValues leaves a null PasswordQuestion as null.
		/// </summary>
		[DataMember(IsRequired=false)]
		[StringLength(128)]
		[Editable(true)]
		public string PasswordQuestion
		{
			get
			{
				return _PasswordQuestion;
			}
			set
			{
				if (_PasswordQuestion != value)
				{
 					_PasswordQuestion = value; 
 					if (!IsInitializing)
 						IsPasswordQuestionModified = true;
				}
			}
		}

		[DataMember]
		public bool IsPasswordQuestionModified
		{
			get { return _isPasswordQuestionModified; }
			set { _isPasswordQuestionModified = value; }
		}


		/// <summary>
		/// Optional like PasswordQuestion. ToString never prints its value, only a mask or "null".
		/// </summary>
		[DataMember(IsRequired=false)]
		[StringLength(128)]
		[Editable(true)]
		public string PasswordAnswer
		{
			get
			{
				return _PasswordAnswer;
			}
			set
			{
				if (_PasswordAnswer != value)
				{
 					_PasswordAnswer = value; 
 					if (!IsInitializing)
 						IsPasswordAnswerModified = true;
				}
			}
		}

		[DataMember]
		public bool IsPasswordAnswerModified
		{
			get { return _isPasswordAnswerModified; }
			set { _isPasswordAnswerModified = value; }
		}


		/// <summary>
		/// Required. NormalizeValues replaces null with "". ToString always masks it.
		/// </summary>
		[DataMember(IsRequired=true)]
		[Required()]
		[StringLength(128)]
		[Editable(true)]
		public string PasswordSalt
		{
			get
			{
				return _PasswordSalt;
			}
			set
			{
				if (_PasswordSalt != value)
				{
 					_PasswordSalt = value; 
 					if (!IsInitializing)
 						IsPasswordSaltModified = true;
				}
			}
		}

		[DataMember]
		public bool IsPasswordSaltModified
		{
			get { return _isPasswordSaltModified; }
			set { _isPasswordSaltModified = value; }
		}


		[DataMember(IsRequired=false)]
		[StringLength(100)]
		[Editable(true)]
		public string FirstName
		{
			get
			{
				return _FirstName;
			}
			set
			{
				if (_FirstName != value)
				{
 					_FirstName = value; 
 					if (!IsInitializing)
 						IsFirstNameModified = true;
				}
			}
		}

		[DataMember]
		public bool IsFirstNameModified
		{
			get { return _isFirstNameModified; }
			set { _isFirstNameModified = value; }
		}


		[DataMember(IsRequired=false)]
		[StringLength(100)]
		[Editable(true)]
		public string LastName
		{
			get
			{
				return _LastName;
			}
			set
			{
				if (_LastName != value)
				{
 					_LastName = value; 
 					if (!IsInitializing)
 						IsLastNameModified = true;
				}
			}
		}

		[DataMember]
		public bool IsLastNameModified
		{
			get { return _isLastNameModified; }
			set { _isLastNameModified = value; }
		}


		/// <summary>
		/// No modification flag. It is copied only by the non-persisted branch of MergeChanges and
		/// by ShallowCopy; UpdateChanges ignores it.
		/// </summary>
		[DataMember(IsRequired=true)]
		[Required()]
		[Editable(false)]
		public DateTime CreateOn
		{
			get
			{
				return _CreateOn;
			}
			set
			{
				if (_CreateOn != value)
				{
 					_CreateOn = value; 
				}
			}
		}
		/// <summary>
		/// Carries Key alongside ID and is the natural key used by IsEntityTheSame,
		/// GetDistinctString and the "(natural id)" tag in ToString. It has no modification flag,
		/// so merges into a persisted target never change it.
		/// </summary>
		[StringLength(128)]
		[DataMember(IsRequired=true)]
		[Key()]
		[Required()]
		[Editable(false)]
		public string Username
		{
			get
			{
				return _Username;
			}
			set
			{
				if (_Username != value)
				{
 					_Username = value; 
				}
			}
		}
		/// <summary>
		/// Required. NormalizeValues replaces null with "".
		/// </summary>
		[StringLength(128)]
		[DataMember(IsRequired=true)]
		[Editable(true)]
		[Required()]
		public string Email
		{
			get
			{
				return _Email;
			}
			set
			{
				if (_Email != value)
				{
 					_Email = value; 
 					if (!IsInitializing)
 						IsEmailModified = true;
				}
			}
		}

		[DataMember]
		public bool IsEmailModified
		{
			get { return _isEmailModified; }
			set { _isEmailModified = value; }
		}


		/// <summary>
		/// Plain bool with default false, so a new User reads false until set. Setting false on a
		/// fresh object therefore raises no flag.
		/// </summary>
		[DataMember(IsRequired=true)]
		[Required()]
		[Editable(true)]
		public bool IsAnonymous
		{
			get
			{
				return _IsAnonymous;
			}
			set
			{
				if (_IsAnonymous != value)
				{
 					_IsAnonymous = value; 
 					if (!IsInitializing)
 						IsIsAnonymousModified = true;
				}
			}
		}

		[DataMember]
		public bool IsIsAnonymousModified
		{
			get { return _isIsAnonymousModified; }
			set { _isIsAnonymousModified = value; }
		}


		[DataMember(IsRequired=true)]
		[Required()]
		[Editable(true)]
		public bool IsApproved
		{
			get
			{
				return _IsApproved;
			}
			set
			{
				if (_IsApproved != value)
				{
 					_IsApproved = value; 
 					if (!IsInitializing)
 						IsIsApprovedModified = true;
				}
			}
		}

		[DataMember]
		public bool IsIsApprovedModified
		{
			get { return _isIsApprovedModified; }
			set { _isIsApprovedModified = value; }
		}


		/// <summary>
		/// Required, up to 70 characters by annotation. NormalizeValues replaces null with "".
		/// </summary>
		[DataMember(IsRequired=true)]
		[Required()]
		[Editable(true)]
		[StringLength(70)]
		public string Status
		{
			get
			{
				return _Status;
			}
			set
			{
				if (_Status != value)
				{
 					_Status = value; 
 					if (!IsInitializing)
 						IsStatusModified = true;
				}
			}
		}

		[DataMember]
		public bool IsStatusModified
		{
			get { return _isStatusModified; }
			set { _isStatusModified = value; }
		}


		/// <summary>
		/// Lifted nullable comparison: null and 0 are different, so setting 0 on a null TimeZone
		/// raises IsTimeZoneModified, while setting null again does not.
		/// </summary>
		[DataMember(IsRequired=false)]
		[Editable(true)]
		public int? TimeZone
		{
			get
			{
				return _TimeZone;
			}
			set
			{
				if (_TimeZone != value)
				{
 					_TimeZone = value; 
 					if (!IsInitializing)
 						IsTimeZoneModified = true;
				}
			}
		}

		[DataMember]
		public bool IsTimeZoneModified
		{
			get { return _isTimeZoneModified; }
			set { _isTimeZoneModified = value; }
		}


		/// <summary>
		/// Null and 0 are distinct here: changing null to 0 counts as a modification.
		/// </summary>
		[DataMember(IsRequired=false)]
		[Editable(true)]
		public int? FailedPasswordAnswerAttemptCount
		{
			get
			{
				return _FailedPasswordAnswerAttemptCount;
			}
			set
			{
				if (_FailedPasswordAnswerAttemptCount != value)
				{
 					_FailedPasswordAnswerAttemptCount = value; 
 					if (!IsInitializing)
 						IsFailedPasswordAnswerAttemptCountModified = true;
				}
			}
		}

		[DataMember]
		public bool IsFailedPasswordAnswerAttemptCountModified
		{
			get { return _isFailedPasswordAnswerAttemptCountModified; }
			set { _isFailedPasswordAnswerAttemptCountModified = value; }
		}


		[DataMember(IsRequired=false)]
		[Editable(true)]
		public DateTime? FailedPasswordAnswerAttemptWindowStart
		{
			get
			{
				return _FailedPasswordAnswerAttemptWindowStart;
			}
			set
			{
				// Nullable DateTime inequality compares tick values, so two times that differ only
				// in DateTimeKind count as equal and raise no flag.
				if (_FailedPasswordAnswerAttemptWindowStart != value)
				{
 					_FailedPasswordAnswerAttemptWindowStart = value; 
 					if (!IsInitializing)
 						IsFailedPasswordAnswerAttemptWindowStartModified = true;
				}
			}
		}

		[DataMember]
		public bool IsFailedPasswordAnswerAttemptWindowStartModified
		{
			get { return _isFailedPasswordAnswerAttemptWindowStartModified; }
			set { _isFailedPasswordAnswerAttemptWindowStartModified = value; }
		}


		[DataMember(IsRequired=false)]
		[Editable(true)]
		public int? FailedPasswordAttemptCount
		{
			get
			{
				return _FailedPasswordAttemptCount;
			}
			set
			{
				if (_FailedPasswordAttemptCount != value)
				{
 					_FailedPasswordAttemptCount = value; 
 					if (!IsInitializing)
 						IsFailedPasswordAttemptCountModified = true;
				}
			}
		}

		[DataMember]
		public bool IsFailedPasswordAttemptCountModified
		{
			get { return _isFailedPasswordAttemptCountModified; }
			set { _isFailedPasswordAttemptCountModified = value; }
		}


		[DataMember(IsRequired=false)]
		[Editable(true)]
		public DateTime? FailedPasswordAttemptWindowStart
		{
			get
			{
				return _FailedPasswordAttemptWindowStart;
			}
			set
			{
				if (_FailedPasswordAttemptWindowStart != value)
				{
 					_FailedPasswordAttemptWindowStart = value; 
 					if (!IsInitializing)
 						IsFailedPasswordAttemptWindowStartModified = true;
				}
			}
		}

		[DataMember]
		public bool IsFailedPasswordAttemptWindowStartModified
		{
			get { return _isFailedPasswordAttemptWindowStartModified; }
			set { _isFailedPasswordAttemptWindowStartModified = value; }
		}


		[DataMember(IsRequired=false)]
		[Editable(true)]
		public DateTime? LastLoginDate
		{
			get
			{
				return _LastLoginDate;
			}
			set
			{
				if (_LastLoginDate != value)
				{
 					_LastLoginDate = value; 
 					if (!IsInitializing)
 						IsLastLoginDateModified = true;
				}
			}
		}

		[DataMember]
		public bool IsLastLoginDateModified
		{
			get { return _isLastLoginDateModified; }
			set { _isLastLoginDateModified = value; }
		}


		[DataMember(IsRequired=false)]
		[Editable(true)]
		public DateTime? LastPasswordChangedDate
		{
			get
			{
				return _LastPasswordChangedDate;
			}
			set
			{
				if (_LastPasswordChangedDate != value)
				{
 					_LastPasswordChangedDate = value; 
 					if (!IsInitializing)
 						IsLastPasswordChangedDateModified = true;
				}
			}
		}

		[DataMember]
		public bool IsLastPasswordChangedDateModified
		{
			get { return _isLastPasswordChangedDateModified; }
			set { _isLastPasswordChangedDateModified = value; }
		}

				/// <summary>
				/// Lazily created: the first read makes an empty CommunicationSet. Assigning null
				/// only causes a new empty set on the next read.
				/// </summary>
				[DataMember]
		public CommunicationSet Communications
		{
			get
			{
				if (_Communications == null)
				{
					_Communications = new CommunicationSet();
				}

				return _Communications;
			}
			set
			{
				_Communications = value;
			}
		}
		
		/// <summary>
		/// Not serialized, and nothing in this class reads or fills it.
		/// </summary>
		public IEnumerable<Communication> CommunicationEnum { get; set; }

		/// <summary>
		/// Serialized alongside the set. No method in this class fills it, and ShallowCopy does not
		/// copy it.
		/// </summary>
		[DataMember]
		public Communication[] ChangedCommunications { get; set; }


		/// <summary>
		/// Same lazy creation as Communications: never null when read.
		/// </summary>
		[DataMember]
		public UserAppMemberSet UserAppMembers
		{
			get
			{
				if (_UserAppMembers == null)
				{
					_UserAppMembers = new UserAppMemberSet();
				}

				return _UserAppMembers;
			}
			set
			{
				_UserAppMembers = value;
			}
		}
		
		public IEnumerable<UserAppMember> UserAppMemberEnum { get; set; }

		[DataMember]
		public UserAppMember[] ChangedUserAppMembers { get; set; }


		/// <summary>
		/// Same lazy creation as Communications: never null when read.
		/// </summary>
		[DataMember]
		public UserDetailSet UserDetails
		{
			get
			{
				if (_UserDetails == null)
				{
					_UserDetails = new UserDetailSet();
				}

				return _UserDetails;
			}
			set
			{
				_UserDetails = value;
			}
		}
		
		public IEnumerable<UserDetail> UserDetailEnum { get; set; }

		[DataMember]
		public UserDetail[] ChangedUserDetails { get; set; }


		/// <summary>
		/// Same lazy creation as Communications: never null when read.
		/// </summary>
		[DataMember]
		public UserProfileSet UserProfiles
		{
			get
			{
				if (_UserProfiles == null)
				{
					_UserProfiles = new UserProfileSet();
				}

				return _UserProfiles;
			}
			set
			{
				_UserProfiles = value;
			}
		}
		
		public IEnumerable<UserProfile> UserProfileEnum { get; set; }

		[DataMember]
		public UserProfile[] ChangedUserProfiles { get; set; }


		/// <summary>
		/// Lazily created like the other sets, and independent of UsersInRole_AdminIDs even though
		/// both hold UsersInRole items.
		/// </summary>
		[DataMember]
		public UsersInRoleSet UsersInRole_UserIDs
		{
			get
			{
				if (_UsersInRole_UserIDs == null)
				{
					_UsersInRole_UserIDs = new UsersInRoleSet();
				}

				return _UsersInRole_UserIDs;
			}
			set
			{
				_UsersInRole_UserIDs = value;
			}
		}
		
		public IEnumerable<UsersInRole> UsersInRole_UserIDEnum { get; set; }

		[DataMember]
		public UsersInRole[] ChangedUsersInRole_UserIDs { get; set; }


		/// <summary>
		/// Lazily created and kept apart from UsersInRole_UserIDs. ShallowCopy carries neither set
		/// over.
		/// </summary>
		[DataMember]
		public UsersInRoleSet UsersInRole_AdminIDs
		{
			get
			{
				if (_UsersInRole_AdminIDs == null)
				{
					_UsersInRole_AdminIDs = new UsersInRoleSet();
				}

				return _UsersInRole_AdminIDs;
			}
			set
			{
				_UsersInRole_AdminIDs = value;
			}
		}
		
		public IEnumerable<UsersInRole> UsersInRole_AdminIDEnum { get; set; }

		[DataMember]
		public UsersInRole[] ChangedUsersInRole_AdminIDs { get; set; }


		/// <summary>
		/// Lazily created. It is independent of UsersRoleHistory_OperatorIDs.
		/// </summary>
		[DataMember]
		public UsersRoleHistorySet UsersRoleHistory_UserIDs
		{
			get
			{
				if (_UsersRoleHistory_UserIDs == null)
				{
					_UsersRoleHistory_UserIDs = new UsersRoleHistorySet();
				}

				return _UsersRoleHistory_UserIDs;
			}
			set
			{
				_UsersRoleHistory_UserIDs = value;
			}
		}
		
		public IEnumerable<UsersRoleHistory> UsersRoleHistory_UserIDEnum { get; set; }

		[DataMember]
		public UsersRoleHistory[] ChangedUsersRoleHistory_UserIDs { get; set; }


		/// <summary>
		/// Lazily created like the other history set and never copied by ShallowCopy or
		/// MergeChanges.
		/// </summary>
		[DataMember]
		public UsersRoleHistorySet UsersRoleHistory_OperatorIDs
		{
			get
			{
				if (_UsersRoleHistory_OperatorIDs == null)
				{
					_UsersRoleHistory_OperatorIDs = new UsersRoleHistorySet();
				}

				return _UsersRoleHistory_OperatorIDs;
			}
			set
			{
				_UsersRoleHistory_OperatorIDs = value;
			}
		}
		
		public IEnumerable<UsersRoleHistory> UsersRoleHistory_OperatorIDEnum { get; set; }

		[DataMember]
		public UsersRoleHistory[] ChangedUsersRoleHistory_OperatorIDs { get; set; }




        
		

		#region Base Method

		/// <summary>
		/// Determines whether the specified User is the same User by comparing the ID property.
		/// </summary>
        public bool IsEntityIdentical(User other)
		{
			// A null argument is never identical.
			if (other == null)
			{
				return false;
			}

			#region Compare Primary Keys
			// String != is ordinal value equality, so two Users whose IDs are both null count as
			// identical.
			if (this.ID != other.ID)
			{
				return false;
			}
			#endregion Compare Primary Keys
			
			return true;
		}

		/// <summary>
		/// Determines whether the specified User is the same as the current User by comparing the values of the natural/business keys and any unique indices
		/// </summary>
		public bool IsEntityTheSame(User other)
		{
			if (other == null)
			{
				return false;
			}

            // Ordinal, case-sensitive and untrimmed: "Alice" and "alice" differ, and so do "alice"
            // and "alice ", although GetDistinctString trims. Two null Usernames compare equal.
            return 
				this.Username == other.Username;
		}

		/// <summary>
		/// Compares all persistent properties of the current User to the specified User and merges any differences into the specified objects if the specified 
		///  User object properties are not marked as IsModified.  
		/// </summary>
		/// <param name="from">The user object containing new values that will be merged into the specified object. </param>
		/// <param name="to">The user object that will be updated with new values if it does not have changes already applied (it is not marked as modified)</param>
		public static void MergeChanges(User from, User to)
		{
            // Both arguments must be non-null; the first access to either throws otherwise. When
            // the target is persisted, only fields that from has modified and to has not are
            // copied, so edits already pending on to take priority. Example: from has a modified
            // Email "a", to has a modified Email "b", and only from has a modified FirstName
            // "Ann". The result keeps Email "b" and takes FirstName "Ann" with its flag raised.
            if (to.IsPersisted)
            {
				if (from.IsPasswordModified && !to.IsPasswordModified)
				{
					// The setter alone would skip the flag when the values are equal or
					// to.IsInitializing is true. The explicit assignment that follows guarantees
					// the target records the change either way.
					to.Password = from.Password;
					to.IsPasswordModified
					 = true;
				}
				if (from.IsPasswordFormatModified && !to.IsPasswordFormatModified)
				{
					to.PasswordFormat = from.PasswordFormat;
					to.IsPasswordFormatModified
					 = true;
				}
				if (from.IsPasswordQuestionModified && !to.IsPasswordQuestionModified)
				{
					to.PasswordQuestion = from.PasswordQuestion;
					to.IsPasswordQuestionModified
					 = true;
				}
				if (from.IsPasswordAnswerModified && !to.IsPasswordAnswerModified)
				{
					to.PasswordAnswer = from.PasswordAnswer;
					to.IsPasswordAnswerModified
					 = true;
				}
				if (from.IsPasswordSaltModified && !to.IsPasswordSaltModified)
				{
					to.PasswordSalt = from.PasswordSalt;
					to.IsPasswordSaltModified
					 = true;
				}
				if (from.IsFirstNameModified && !to.IsFirstNameModified)
				{
					to.FirstName = from.FirstName;
					to.IsFirstNameModified
					 = true;
				}
				if (from.IsLastNameModified && !to.IsLastNameModified)
				{
					to.LastName = from.LastName;
					to.IsLastNameModified
					 = true;
				}
				if (from.IsEmailModified && !to.IsEmailModified)
				{
					to.Email = from.Email;
					to.IsEmailModified
					 = true;
				}
				if (from.IsIsAnonymousModified && !to.IsIsAnonymousModified)
				{
					to.IsAnonymous = from.IsAnonymous;
					to.IsIsAnonymousModified
					 = true;
				}
				if (from.IsIsApprovedModified && !to.IsIsApprovedModified)
				{
					to.IsApproved = from.IsApproved;
					to.IsIsApprovedModified
					 = true;
				}
				if (from.IsStatusModified && !to.IsStatusModified)
				{
					to.Status = from.Status;
					to.IsStatusModified
					 = true;
				}
				if (from.IsTimeZoneModified && !to.IsTimeZoneModified)
				{
					to.TimeZone = from.TimeZone;
					to.IsTimeZoneModified
					 = true;
				}
				if (from.IsFailedPasswordAnswerAttemptCountModified && !to.IsFailedPasswordAnswerAttemptCountModified)
				{
					to.FailedPasswordAnswerAttemptCount = from.FailedPasswordAnswerAttemptCount;
					to.IsFailedPasswordAnswerAttemptCountModified
					 = true;
				}
				if (from.IsFailedPasswordAnswerAttemptWindowStartModified && !to.IsFailedPasswordAnswerAttemptWindowStartModified)
				{
					to.FailedPasswordAnswerAttemptWindowStart = from.FailedPasswordAnswerAttemptWindowStart;
					to.IsFailedPasswordAnswerAttemptWindowStartModified
					 = true;
				}
				if (from.IsFailedPasswordAttemptCountModified && !to.IsFailedPasswordAttemptCountModified)
				{
					to.FailedPasswordAttemptCount = from.FailedPasswordAttemptCount;
					to.IsFailedPasswordAttemptCountModified
					 = true;
				}
				if (from.IsFailedPasswordAttemptWindowStartModified && !to.IsFailedPasswordAttemptWindowStartModified)
				{
					to.FailedPasswordAttemptWindowStart = from.FailedPasswordAttemptWindowStart;
					to.IsFailedPasswordAttemptWindowStartModified
					 = true;
				}
				if (from.IsLastLoginDateModified && !to.IsLastLoginDateModified)
				{
					to.LastLoginDate = from.LastLoginDate;
					to.IsLastLoginDateModified
					 = true;
				}
				if (from.IsLastPasswordChangedDateModified && !to.IsLastPasswordChangedDateModified)
				{
					to.LastPasswordChangedDate = from.LastPasswordChangedDate;
					to.IsLastPasswordChangedDateModified
					 = true;
				}

            }
            else
            {
                // For a target not yet persisted, every value and every flag is overwritten from
                // the source, including IsPersisted, ID, CreateOn and Username. A flag can become
                // false here if from did not have it set.
                to.IsPersisted = from.IsPersisted;
                to.ID = from.ID;
				to.Password = from.Password;
				// The flag is copied after its value so that it replaces whatever flag the setter
				// just raised. Swapping the two lines would leave flags raised that from did not
				// have.
				to.IsPasswordModified
				 = from.IsPasswordModified;
				to.PasswordFormat = from.PasswordFormat;
				to.IsPasswordFormatModified
				 = from.IsPasswordFormatModified;
				to.PasswordQuestion = from.PasswordQuestion;
				to.IsPasswordQuestionModified
				 = from.IsPasswordQuestionModified;
				to.PasswordAnswer = from.PasswordAnswer;
				to.IsPasswordAnswerModified
				 = from.IsPasswordAnswerModified;
				to.PasswordSalt = from.PasswordSalt;
				to.IsPasswordSaltModified
				 = from.IsPasswordSaltModified;
				to.FirstName = from.FirstName;
				to.IsFirstNameModified
				 = from.IsFirstNameModified;
				to.LastName = from.LastName;
				to.IsLastNameModified
				 = from.IsLastNameModified;
				// CreateOn and Username have no flags, so only their values are copied.
				// IsEntityChanged, DistinctString and the collections are not touched by either
				// branch.
				to.CreateOn = from.CreateOn;
				to.Username = from.Username;
				to.Email = from.Email;
				to.IsEmailModified
				 = from.IsEmailModified;
				to.IsAnonymous = from.IsAnonymous;
				to.IsIsAnonymousModified
				 = from.IsIsAnonymousModified;
				to.IsApproved = from.IsApproved;
				to.IsIsApprovedModified
				 = from.IsIsApprovedModified;
				to.Status = from.Status;
				to.IsStatusModified
				 = from.IsStatusModified;
				to.TimeZone = from.TimeZone;
				to.IsTimeZoneModified
				 = from.IsTimeZoneModified;
				to.FailedPasswordAnswerAttemptCount = from.FailedPasswordAnswerAttemptCount;
				to.IsFailedPasswordAnswerAttemptCountModified
				 = from.IsFailedPasswordAnswerAttemptCountModified;
				to.FailedPasswordAnswerAttemptWindowStart = from.FailedPasswordAnswerAttemptWindowStart;
				to.IsFailedPasswordAnswerAttemptWindowStartModified
				 = from.IsFailedPasswordAnswerAttemptWindowStartModified;
				to.FailedPasswordAttemptCount = from.FailedPasswordAttemptCount;
				to.IsFailedPasswordAttemptCountModified
				 = from.IsFailedPasswordAttemptCountModified;
				to.FailedPasswordAttemptWindowStart = from.FailedPasswordAttemptWindowStart;
				to.IsFailedPasswordAttemptWindowStartModified
				 = from.IsFailedPasswordAttemptWindowStartModified;
				to.LastLoginDate = from.LastLoginDate;
				to.IsLastLoginDateModified
				 = from.IsLastLoginDateModified;
				to.LastPasswordChangedDate = from.LastPasswordChangedDate;
				to.IsLastPasswordChangedDateModified
				 = from.IsLastPasswordChangedDateModified;

            }
        }

		/// <summary>
		/// Compares all persistent properties of the current User to the specified User and updates only the current User with any differences marking all changed values as IsModified.  
		/// </summary>
		/// <param name="newdata">The User object containing new values that will be used to update the current object. </param>
		public void UpdateChanges(User newdata)
		{
			// Counts the fields that differ; the count is used only to set IsEntityChanged at the
			// end.
			int changecount = 0;
			// Each editable field is compared with newdata, which must be non-null. ID, CreateOn
			// and Username are not compared and stay as they are.
			if (this.Password != newdata.Password)
			{
				this.Password = newdata.Password;
				// Set explicitly because the setter skips the flag while IsInitializing is true.
				IsPasswordModified = true;
				changecount++;
			}
			if (this.PasswordFormat != newdata.PasswordFormat)
			{
				this.PasswordFormat = newdata.PasswordFormat;
				IsPasswordFormatModified = true;
				changecount++;
			}
			if (this.PasswordQuestion != newdata.PasswordQuestion)
			{
				this.PasswordQuestion = newdata.PasswordQuestion;
				IsPasswordQuestionModified = true;
				changecount++;
			}
			if (this.PasswordAnswer != newdata.PasswordAnswer)
			{
				this.PasswordAnswer = newdata.PasswordAnswer;
				IsPasswordAnswerModified = true;
				changecount++;
			}
			if (this.PasswordSalt != newdata.PasswordSalt)
			{
				this.PasswordSalt = newdata.PasswordSalt;
				IsPasswordSaltModified = true;
				changecount++;
			}
			if (this.FirstName != newdata.FirstName)
			{
				this.FirstName = newdata.FirstName;
				IsFirstNameModified = true;
				changecount++;
			}
			if (this.LastName != newdata.LastName)
			{
				this.LastName = newdata.LastName;
				IsLastNameModified = true;
				changecount++;
			}
			if (this.Email != newdata.Email)
			{
				this.Email = newdata.Email;
				IsEmailModified = true;
				changecount++;
			}
			// Plain bool comparison. The nullable fields below use lifted comparison, where null
			// and a value always differ.
			if (this.IsAnonymous != newdata.IsAnonymous)
			{
				this.IsAnonymous = newdata.IsAnonymous;
				IsIsAnonymousModified = true;
				changecount++;
			}
			if (this.IsApproved != newdata.IsApproved)
			{
				this.IsApproved = newdata.IsApproved;
				IsIsApprovedModified = true;
				changecount++;
			}
			if (this.Status != newdata.Status)
			{
				this.Status = newdata.Status;
				IsStatusModified = true;
				changecount++;
			}
			if (this.TimeZone != newdata.TimeZone)
			{
				this.TimeZone = newdata.TimeZone;
				IsTimeZoneModified = true;
				changecount++;
			}
			if (this.FailedPasswordAnswerAttemptCount != newdata.FailedPasswordAnswerAttemptCount)
			{
				this.FailedPasswordAnswerAttemptCount = newdata.FailedPasswordAnswerAttemptCount;
				IsFailedPasswordAnswerAttemptCountModified = true;
				changecount++;
			}
			if (this.FailedPasswordAnswerAttemptWindowStart != newdata.FailedPasswordAnswerAttemptWindowStart)
			{
				this.FailedPasswordAnswerAttemptWindowStart = newdata.FailedPasswordAnswerAttemptWindowStart;
				IsFailedPasswordAnswerAttemptWindowStartModified = true;
				changecount++;
			}
			if (this.FailedPasswordAttemptCount != newdata.FailedPasswordAttemptCount)
			{
				this.FailedPasswordAttemptCount = newdata.FailedPasswordAttemptCount;
				IsFailedPasswordAttemptCountModified = true;
				changecount++;
			}
			if (this.FailedPasswordAttemptWindowStart != newdata.FailedPasswordAttemptWindowStart)
			{
				this.FailedPasswordAttemptWindowStart = newdata.FailedPasswordAttemptWindowStart;
				IsFailedPasswordAttemptWindowStartModified = true;
				changecount++;
			}
			if (this.LastLoginDate != newdata.LastLoginDate)
			{
				this.LastLoginDate = newdata.LastLoginDate;
				IsLastLoginDateModified = true;
				changecount++;
			}
			if (this.LastPasswordChangedDate != newdata.LastPasswordChangedDate)
			{
				this.LastPasswordChangedDate = newdata.LastPasswordChangedDate;
				IsLastPasswordChangedDateModified = true;
				changecount++;
			}
			// The result replaces the previous value instead of adding to it. Example: if only
			// Email and Status differ, changecount is 2 and IsEntityChanged is true. If nothing
			// differs, IsEntityChanged becomes false even when earlier flags are still raised.
			IsEntityChanged = (changecount > 0);
		}
		
		/// <summary>
		/// Ensures that values set are consistent with data requirements.  Use for any properties
		/// that are not automatically handled by the property type (ex: trimming strings)
		/// </summary>
		public void NormalizeValues()
		{
			// Turned on so that replacing nulls with "" does not mark any field as modified. On
			// exit it is left false, whatever its value was on entry.
			IsInitializing = true;
			// Only the Required strings and Username are defaulted. PasswordQuestion,
			// PasswordAnswer, FirstName and LastName may stay null.
			if (this.Password == null){
			    this.Password = "";
			}
			if (this.PasswordFormat == null){
			    this.PasswordFormat = "";
			}
			if (this.PasswordSalt == null){
			    this.PasswordSalt = "";
			}
			if (this.Username == null){
			    this.Username = "";
			}
			if (this.Email == null){
			    this.Email = "";
			}
			if (this.Status == null){
			    this.Status = "";

			}
			// Recomputed only when currently false, so a true value is never lowered here.
			// Example: if IsEntityChanged is false and only IsStatusModified is set, it becomes
			// true.
			if (!IsEntityChanged)
			{
			    IsEntityChanged = IsPasswordModified || IsPasswordFormatModified || IsPasswordQuestionModified || IsPasswordAnswerModified || IsPasswordSaltModified || IsFirstNameModified || IsLastNameModified || IsEmailModified || IsIsAnonymousModified || IsIsApprovedModified || IsStatusModified || IsTimeZoneModified || IsFailedPasswordAnswerAttemptCountModified || IsFailedPasswordAnswerAttemptWindowStartModified || IsFailedPasswordAttemptCountModified || IsFailedPasswordAttemptWindowStartModified || IsLastLoginDateModified || IsLastPasswordChangedDateModified;
			}
			IsInitializing = false;
		}

		/// <summary>
		/// Returns a new User object instance with all properties and values copied from the
		/// current User object
		/// </summary>
		public User ShallowCopy(bool allData = false)
		{
			// A new User starts with IsEntityChanged true and no flags raised. Both are settled
			// before returning.
			User result = new User();
			// Keeps every setter below from raising a modification flag, so the copy starts with
			// all flags clear.
			result.IsInitializing = true;

			// Only scalar values are copied. Collections, the ...Enum properties and the
			// Changed... arrays are not, so the copy's collection getters hand out new empty sets.
			result.ID = this.ID;
			result.Password = this.Password;
			result.PasswordFormat = this.PasswordFormat;
			result.PasswordQuestion = this.PasswordQuestion;
			result.PasswordAnswer = this.PasswordAnswer;
			result.PasswordSalt = this.PasswordSalt;
			result.FirstName = this.FirstName;
			result.LastName = this.LastName;
			result.CreateOn = this.CreateOn;
			result.Username = this.Username;
			result.Email = this.Email;
			result.IsAnonymous = this.IsAnonymous;
			result.IsApproved = this.IsApproved;
			result.Status = this.Status;
			result.TimeZone = this.TimeZone;
			result.FailedPasswordAnswerAttemptCount = this.FailedPasswordAnswerAttemptCount;
			result.FailedPasswordAnswerAttemptWindowStart = this.FailedPasswordAnswerAttemptWindowStart;
			result.FailedPasswordAttemptCount = this.FailedPasswordAttemptCount;
			result.FailedPasswordAttemptWindowStart = this.FailedPasswordAttemptWindowStart;
			result.LastLoginDate = this.LastLoginDate;
			result.LastPasswordChangedDate = this.LastPasswordChangedDate;

					// Computed from this object's Username, not from its cached DistinctString, so
					// a null Username throws here.
					result.DistinctString = GetDistinctString(true);
			// The copy is marked persisted whatever the source's state, so a later MergeChanges
			// into the copy takes the field-by-field branch.
			result.IsPersisted = true;
			result.IsEntityChanged = false;
			result.IsInitializing = false;

			return result;
		}

		#region ToString
 		
 		/// <summary>
 		/// Returns a string that represents the current object.
 		/// </summary>
 		/// <returns>A string that represents the current object.</returns>
		public override string ToString()
		{
			// Builds a multi-line dump with CRLF line breaks. Each flagged field is followed by
			// "(modified)" or "(unchanged)" according to its flag.
			var stringResult = new System.Text.StringBuilder();
			// The Password and PasswordSalt values are never appended; the output always shows a
			// fixed mask in their place.
			stringResult.Append("\r\n----===== [[User]] =====----\r\n  ID = '" + this.ID + "'\r\n  Password = '*****'");
			if(IsPasswordModified) stringResult.Append(" (modified)"); else stringResult.Append(" (unchanged)");
			stringResult.Append($"\r\n  PasswordFormat = '" + this.PasswordFormat + "'");
			if(IsPasswordFormatModified) stringResult.Append(" (modified)"); else stringResult.Append(" (unchanged)");
			stringResult.Append($"\r\n  PasswordQuestion = '" + ((this.PasswordQuestion != null) ? this.PasswordQuestion : "null") + "'");
			if(IsPasswordQuestionModified) stringResult.Append(" (modified)"); else stringResult.Append(" (unchanged)");
			// PasswordAnswer appears as a mask when set and as "null" when absent, so its value
			// never appears.
			stringResult.Append($"\r\n  PasswordAnswer = '" + ((this.PasswordAnswer != null) ? "*****" : "null") + "'");
			if(IsPasswordAnswerModified) stringResult.Append(" (modified)"); else stringResult.Append(" (unchanged)");
			stringResult.Append($"\r\n  PasswordSalt = '*****'");
			if(IsPasswordSaltModified) stringResult.Append(" (modified)"); else stringResult.Append(" (unchanged)");
			stringResult.Append($"\r\n  FirstName = '" + ((this.FirstName != null) ? this.FirstName : "null") + "'");
			if(IsFirstNameModified) stringResult.Append(" (modified)"); else stringResult.Append(" (unchanged)");
			stringResult.Append($"\r\n  LastName = '" + ((this.LastName != null) ? this.LastName : "null") + "'");
			if(IsLastNameModified) stringResult.Append(" (modified)"); else stringResult.Append(" (unchanged)");
			// CreateOn and Username have no flags, so no modified or unchanged suffix follows
			// them; Username is tagged instead.
			stringResult.Append($"\r\n  CreateOn = {this.CreateOn}\r\n  Username = '" + this.Username + "'");
			stringResult.Append($" (natural id)");
			stringResult.Append($"\r\n  Email = '" + this.Email + "'");
			if(IsEmailModified) stringResult.Append(" (modified)"); else stringResult.Append(" (unchanged)");
			stringResult.Append($"\r\n  IsAnonymous = {this.IsAnonymous}");
			if(IsIsAnonymousModified) stringResult.Append(" (modified)"); else stringResult.Append(" (unchanged)");
			stringResult.Append($"\r\n  IsApproved = {this.IsApproved}");
			if(IsIsApprovedModified) stringResult.Append(" (modified)"); else stringResult.Append(" (unchanged)");
			stringResult.Append($"\r\n  Status = '" + this.Status + "'");
			if(IsStatusModified) stringResult.Append(" (modified)"); else stringResult.Append(" (unchanged)");
			// Nullable numbers and dates print unquoted, with the word null when empty, while
			// strings print inside single quotes.
			stringResult.Append($"\r\n  TimeZone = " + (TimeZone.HasValue ? TimeZone.Value.ToString() : "null") + "");
			if(IsTimeZoneModified) stringResult.Append(" (modified)"); else stringResult.Append(" (unchanged)");
			stringResult.Append($"\r\n  FailedPasswordAnswerAttemptCount = " + (FailedPasswordAnswerAttemptCount.HasValue ? FailedPasswordAnswerAttemptCount.Value.ToString() : "null") + "");
			if(IsFailedPasswordAnswerAttemptCountModified) stringResult.Append(" (modified)"); else stringResult.Append(" (unchanged)");
			stringResult.Append($"\r\n  FailedPasswordAnswerAttemptWindowStart = " + (FailedPasswordAnswerAttemptWindowStart.HasValue ? FailedPasswordAnswerAttemptWindowStart.Value.ToString() : "null") + "");
			if(IsFailedPasswordAnswerAttemptWindowStartModified) stringResult.Append(" (modified)"); else stringResult.Append(" (unchanged)");
			stringResult.Append($"\r\n  FailedPasswordAttemptCount = " + (FailedPasswordAttemptCount.HasValue ? FailedPasswordAttemptCount.Value.ToString() : "null") + "");
			if(IsFailedPasswordAttemptCountModified) stringResult.Append(" (modified)"); else stringResult.Append(" (unchanged)");
			stringResult.Append($"\r\n  FailedPasswordAttemptWindowStart = " + (FailedPasswordAttemptWindowStart.HasValue ? FailedPasswordAttemptWindowStart.Value.ToString() : "null") + "");
			if(IsFailedPasswordAttemptWindowStartModified) stringResult.Append(" (modified)"); else stringResult.Append(" (unchanged)");
			stringResult.Append($"\r\n  LastLoginDate = " + (LastLoginDate.HasValue ? LastLoginDate.Value.ToString() : "null") + "");
			if(IsLastLoginDateModified) stringResult.Append(" (modified)"); else stringResult.Append(" (unchanged)");
			stringResult.Append($"\r\n  LastPasswordChangedDate = " + (LastPasswordChangedDate.HasValue ? LastPasswordChangedDate.Value.ToString() : "null") + "");
			if(IsLastPasswordChangedDateModified) stringResult.Append(" (modified)"); else stringResult.Append(" (unchanged)");
			stringResult.Append("\r\n");
			return stringResult.ToString();
		}
 
 		#endregion ToString
		#endregion Base Method
	}

}

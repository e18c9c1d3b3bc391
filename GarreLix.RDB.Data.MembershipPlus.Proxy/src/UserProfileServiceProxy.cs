#pragma warning disable 1591

namespace GarreLix.RDB.Data.MembershipPlus
{
	using System;
	using System.Collections.Generic;
	using System.ServiceModel;
	
	using GarreLix.RDB.Data.MembershipPlus;
	
	
	/// <summary>
	/// This type is the strong-typed version of the general purpose service interface "IUserProfileService2" used when accessing the server remotely.
	/// 
	/// If you wish to handle server errors on the client side, you must manually assign: DelHandleError.
	/// </summary>
	public class UserProfileServiceProxy : ClientBase<IUserProfileService2>, IUserProfileService2
	{
		public Action<Exception> DelHandleError;
		
		public UserProfileServiceProxy() : 
				base("HTTP")
		{
		}
        
		public UserProfileServiceProxy(string svcConfig) : 
				base(svcConfig)
		{
		}
		
		public UserProfileServiceProxy(System.ServiceModel.Channels.Binding binding, EndpointAddress remoteAddress) : 
				base(binding, remoteAddress)
		{
		}
		
#region IUserProfileService Members

		/// <summary>
		/// Just returns the definition of this collection (entity set)
		/// </summary>
		public UserProfileSet GetSetInfo(CallContext cntx, string filter)
		{
			try
			{
				return base.Channel.GetSetInfo(cntx, filter);
			}
			catch (Exception ex)
			{
				HandleError(ex);
				return null;
			}
		}
			
		/// <summary>
		/// Add/Update entities on the server side.
		/// </summary>
		public ChangeOpResults<UserProfileUpdateResult> AddOrUpdateEntities(CallContext cntx, UserProfileSet set, UserProfile[] entities)
		{
			try
			{
				return base.Channel.AddOrUpdateEntities(cntx, set, entities);
			}
			catch (Exception ex)
			{
				HandleError(ex);
				return null;
			}
		}
			
		/// <summary>
		/// Enqueue a list of new or updated entities on the server for later execution.
		/// </summary>
		public void EnqueueNewOrUpdateEntities(CallContext cntx, UserProfileSet set, UserProfile[] entities)
		{
			try
			{
				base.Channel.EnqueueNewOrUpdateEntities(cntx, set, entities);
			}
			catch (Exception ex)
			{
				HandleError(ex);
			}
		}
		
		/// <summary>
		/// Delete entities on server side
		/// </summary>
		public OperationResults DeleteEntities(CallContext cntx, UserProfileSet set, UserProfile[] entities)
		{
			try
			{
				return base.Channel.DeleteEntities(cntx, set, entities);
			}
			catch (Exception ex)
			{
				HandleError(ex);
				return null;
			}
		}
		
		/// <summary>
		/// Query the next page block from the entity set given a filtering expression and previous last object
		/// </summary>
		public UserProfilePageBlock NextPageBlock(CallContext cntx, UserProfileSet set, QueryExpresion qexpr, UserProfile prevlast)
		{
			try
			{
				if (prevlast != null) prevlast = prevlast.ShallowCopy(false);
				return base.Channel.NextPageBlock(cntx, set, qexpr, prevlast);
			}
			catch (Exception ex)
			{
				HandleError(ex);
				return null;
			}
		}
		
		/// <summary>
		/// Query for page of entities from the entity set given a filtering expression and previous last object
		/// </summary>
		public IEnumerable<UserProfile> GetPageItems(CallContext cntx, UserProfileSet set, QueryExpresion qexpr, UserProfile prevlast)
		{
			try
			{
				if (prevlast != null) prevlast = prevlast.ShallowCopy(false);
				return base.Channel.GetPageItems(cntx, set, qexpr, prevlast);
			}
			catch (Exception ex)
			{
				HandleError(ex);
				return null;
			}
		}
		
		/// <summary>
		/// Query the entity count of the entity set given a filtering expression
		/// </summary>
		public Int64 QueryEntityCount(CallContext cntx, UserProfileSet set, QueryExpresion qexpr)
		{
			try
			{
				return base.Channel.QueryEntityCount(cntx, set, qexpr);
			}
			catch (Exception ex)
			{
				HandleError(ex);
				return 0;
			}
		}
		
		
		/// <summary>
		/// Query the entity objects of the entity set given a filtering expression
		/// </summary>
		public IEnumerable<UserProfile> QueryDatabase(CallContext cntx, UserProfileSet set, QueryExpresion qexpr)
		{
			try
			{
				return base.Channel.QueryDatabase(cntx, set, qexpr);
			}
			catch (Exception ex)
			{
				HandleError(ex);
				return null;
			}
		}
		
		
		
		/// <summary>
		/// Query the entity objects of the entity set given a filtering expression limiting the max items returned
		/// </summary>
		public IEnumerable<UserProfile> QueryDatabaseLimited(CallContext cntx, UserProfileSet set, QueryExpresion qexpr, int maxRecords)
		{
			try
			{
				return base.Channel.QueryDatabaseLimited(cntx, set, qexpr, maxRecords);
			}
			catch (Exception ex)
			{
				HandleError(ex);
				return null;
			}
		}
		
		
		/// <summary>
		/// Query the entity count of the constrained entity set given a filtering expression
		/// </summary>
		public Int64 ConstraintQueryEntityCount(CallContext cntx, UserProfileSet set, UserProfileSetConstraints constraints, QueryExpresion qexpr)
		{
			try
			{
				return base.Channel.ConstraintQueryEntityCount(cntx, set, constraints, qexpr);
			}
			catch (Exception ex)
			{
				HandleError(ex);
				return 0;
			}
		}
		
		
		
		/// <summary>
		/// Check the constraint bined sets for pointers (primary keys) of entites that match the searching criteria.
		/// </summary>
		public ConstraintsPtr[] ConstraintsFindMatches(CallContext cntx, UserProfileSet set, UserProfileSetConstraints[] cnstSets, QueryExpresion qexpr)
		{
			try
			{
				return base.Channel.ConstraintsFindMatches(cntx, set, cnstSets, qexpr);
			}
			catch (Exception ex)
			{
				HandleError(ex);
				return null;
			}
		}
		
		
		/// <summary>
		/// Query the entity objects of the constrained entity set given a filtering expression
		/// </summary>
		public IEnumerable<UserProfile> ConstraintQuery(CallContext cntx, UserProfileSet set, UserProfileSetConstraints constraints, QueryExpresion qexpr)
		{
			try
			{
				return base.Channel.ConstraintQuery(cntx, set, constraints, qexpr);
			}
			catch (Exception ex)
			{
				HandleError(ex);
				return null;
			}
		}
		
		
		/// <summary>
		/// Query the entity objects of the constrained entity set given a filtering expression limiting the max items returned
		/// </summary>
		public IEnumerable<UserProfile> ConstraintQueryLimited(CallContext cntx, UserProfileSet set, UserProfileSetConstraints constraints, QueryExpresion qexpr, int maxRecords)
		{
			try
			{
				return base.Channel.ConstraintQueryLimited(cntx, set, constraints, qexpr, maxRecords);
			}
			catch (Exception ex)
			{
				HandleError(ex);
				return null;
			}
		}

		public GarreLix.RDB.Data.MembershipPlus.Application_ MaterializeApplication_Ref(CallContext cntx, GarreLix.RDB.Data.MembershipPlus.UserProfile entity)
		{
			try
			{
				return base.Channel.MaterializeApplication_Ref(cntx, entity.ShallowCopy(false));
			}
			catch (Exception ex)
			{
				HandleError(ex);
				return null;
			}
		}
		public GarreLix.RDB.Data.MembershipPlus.UserProfileType MaterializeUserProfileTypeRef(CallContext cntx, GarreLix.RDB.Data.MembershipPlus.UserProfile entity)
		{
			try
			{
				return base.Channel.MaterializeUserProfileTypeRef(cntx, entity.ShallowCopy(false));
			}
			catch (Exception ex)
			{
				HandleError(ex);
				return null;
			}
		}
		public GarreLix.RDB.Data.MembershipPlus.User MaterializeUserRef(CallContext cntx, GarreLix.RDB.Data.MembershipPlus.UserProfile entity)
		{
			try
			{
				return base.Channel.MaterializeUserRef(cntx, entity.ShallowCopy(false));
			}
			catch (Exception ex)
			{
				HandleError(ex);
				return null;
			}
		}

		public UserProfileSetConstraintsColl QuerySetConstraints(CallContext cntx, UserProfileSet set, QueryExpresion qexpr, int max, string nextId)
		{
			try
			{
				return base.Channel.QuerySetConstraints(cntx, set, qexpr, max, nextId);
			}
			catch (Exception ex)
			{
				HandleError(ex);
				return null;
			}
		}
		
#endregion
		
		
		public UserProfile LoadEntityByKey(GarreLix.RDB.Data.MembershipPlus.CallContext cntx, System.Int64 _ID)
		{
			try
			{
				return base.Channel.LoadEntityByKey(cntx, _ID);
			}
			catch (Exception ex)
			{
				HandleError(ex);
				return null;
			}
		}
		
		
		public UserProfile LoadEntityGraphRecurs(GarreLix.RDB.Data.MembershipPlus.CallContext cntx, System.Int64 _ID, EntitySetType[] excludedSets, EntitySetRelation[] futherDrillSets)
		{
			try
			{
				return base.Channel.LoadEntityGraphRecurs(cntx, _ID, excludedSets, futherDrillSets);
			}
			catch (Exception ex)
			{
				HandleError(ex);
				return null;
			}
		}
		
		
		public List<UserProfile> LoadEntityByNature(GarreLix.RDB.Data.MembershipPlus.CallContext cntx, System.String _PropName, System.String _ApplicationID, System.String _UserID)
		{
			try
			{
				return base.Channel.LoadEntityByNature(cntx, _PropName, _ApplicationID, _UserID);
			}
			catch (Exception ex)
			{
				HandleError(ex);
				return null;
			}
		}
		
		
		public byte[] LoadEntityBinaryValue(GarreLix.RDB.Data.MembershipPlus.CallContext cntx, System.Int64 _ID)
		{
			try
			{
				return base.Channel.LoadEntityBinaryValue(cntx, _ID);
			}
			catch (Exception ex)
			{
				HandleError(ex);
				return null;
			}
		}
		public void UpdateEntityBinaryValue(GarreLix.RDB.Data.MembershipPlus.CallContext cntx, System.Int64 _ID, byte[] data)
		{
			try
			{
				base.Channel.UpdateEntityBinaryValue(cntx, _ID, data);
			}
			catch (Exception ex)
			{
				HandleError(ex);
			}
		}
		public string LoadEntityStringValue(GarreLix.RDB.Data.MembershipPlus.CallContext cntx, System.Int64 _ID)
		{
			try
			{
				return base.Channel.LoadEntityStringValue(cntx, _ID);
			}
			catch (Exception ex)
			{
				HandleError(ex);
				return null;
			}
		}
		public void UpdateEntityStringValue(GarreLix.RDB.Data.MembershipPlus.CallContext cntx, System.Int64 _ID, string data)
		{
			try
			{
				base.Channel.UpdateEntityStringValue(cntx, _ID, data);
			}
			catch (Exception ex)
			{
				HandleError(ex);
			}
		}
				
		public TokenOptions GetNextSorterOps(CallContext cntx, List<QToken> sorters)
		{
			try
			{
				return base.Channel.GetNextSorterOps(cntx, sorters);
			}
			catch (Exception ex)
			{
				HandleError(ex);
				return null;
			}
		}
		
		public TokenOptions GetNextFilterOps(CallContext cntx, QueryExpresion qexpr, string tkstr)
		{
			try
			{
				return base.Channel.GetNextFilterOps(cntx, qexpr, tkstr);
			}
			catch (Exception ex)
			{
				HandleError(ex);
				return null;
			}
		}

		/// <summary>
		/// Call user application assigned event handler
		/// </summary>
        private void HandleError(Exception ex)
        {
			if (DelHandleError != null)
			{
				DelHandleError(ex);
			}
			else
			{
				throw new Exception("server exception", ex);
			}
		}      
	}
}
#pragma warning restore 1591

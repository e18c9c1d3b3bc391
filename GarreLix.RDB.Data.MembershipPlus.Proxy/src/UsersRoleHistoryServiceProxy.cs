#pragma warning disable 1591

namespace GarreLix.RDB.Data.MembershipPlus
{
	using System;
	using System.Collections.Generic;
	using System.ServiceModel;
	
	using GarreLix.RDB.Data.MembershipPlus;
	
	
	/// <summary>
	/// This type is the strong-typed version of the general purpose service interface "IUsersRoleHistoryService2" used when accessing the server remotely.
	/// 
	/// If you wish to handle server errors on the client side, you must manually assign: DelHandleError.
	/// </summary>
	public class UsersRoleHistoryServiceProxy : ClientBase<IUsersRoleHistoryService2>, IUsersRoleHistoryService2
	{
		public Action<Exception> DelHandleError;
		
		public UsersRoleHistoryServiceProxy() : 
				base("HTTP")
		{
		}
        
		public UsersRoleHistoryServiceProxy(string svcConfig) : 
				base(svcConfig)
		{
		}
		
		public UsersRoleHistoryServiceProxy(System.ServiceModel.Channels.Binding binding, EndpointAddress remoteAddress) : 
				base(binding, remoteAddress)
		{
		}
		
#region IUsersRoleHistoryService Members

		/// <summary>
		/// Just returns the definition of this collection (entity set)
		/// </summary>
		public UsersRoleHistorySet GetSetInfo(CallContext cntx, string filter)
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
		public ChangeOpResults<UsersRoleHistoryUpdateResult> AddOrUpdateEntities(CallContext cntx, UsersRoleHistorySet set, UsersRoleHistory[] entities)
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
		public void EnqueueNewOrUpdateEntities(CallContext cntx, UsersRoleHistorySet set, UsersRoleHistory[] entities)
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
		public OperationResults DeleteEntities(CallContext cntx, UsersRoleHistorySet set, UsersRoleHistory[] entities)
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
		public UsersRoleHistoryPageBlock NextPageBlock(CallContext cntx, UsersRoleHistorySet set, QueryExpresion qexpr, UsersRoleHistory prevlast)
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
		public IEnumerable<UsersRoleHistory> GetPageItems(CallContext cntx, UsersRoleHistorySet set, QueryExpresion qexpr, UsersRoleHistory prevlast)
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
		public Int64 QueryEntityCount(CallContext cntx, UsersRoleHistorySet set, QueryExpresion qexpr)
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
		public IEnumerable<UsersRoleHistory> QueryDatabase(CallContext cntx, UsersRoleHistorySet set, QueryExpresion qexpr)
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
		public IEnumerable<UsersRoleHistory> QueryDatabaseLimited(CallContext cntx, UsersRoleHistorySet set, QueryExpresion qexpr, int maxRecords)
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
		public Int64 ConstraintQueryEntityCount(CallContext cntx, UsersRoleHistorySet set, UsersRoleHistorySetConstraints constraints, QueryExpresion qexpr)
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
		public ConstraintsPtr[] ConstraintsFindMatches(CallContext cntx, UsersRoleHistorySet set, UsersRoleHistorySetConstraints[] cnstSets, QueryExpresion qexpr)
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
		public IEnumerable<UsersRoleHistory> ConstraintQuery(CallContext cntx, UsersRoleHistorySet set, UsersRoleHistorySetConstraints constraints, QueryExpresion qexpr)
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
		public IEnumerable<UsersRoleHistory> ConstraintQueryLimited(CallContext cntx, UsersRoleHistorySet set, UsersRoleHistorySetConstraints constraints, QueryExpresion qexpr, int maxRecords)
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

		public GarreLix.RDB.Data.MembershipPlus.Role MaterializeRoleRef(CallContext cntx, GarreLix.RDB.Data.MembershipPlus.UsersRoleHistory entity)
		{
			try
			{
				return base.Channel.MaterializeRoleRef(cntx, entity.ShallowCopy(false));
			}
			catch (Exception ex)
			{
				HandleError(ex);
				return null;
			}
		}
		public GarreLix.RDB.Data.MembershipPlus.User MaterializeUser_UserID(CallContext cntx, GarreLix.RDB.Data.MembershipPlus.UsersRoleHistory entity)
		{
			try
			{
				return base.Channel.MaterializeUser_UserID(cntx, entity.ShallowCopy(false));
			}
			catch (Exception ex)
			{
				HandleError(ex);
				return null;
			}
		}
		public GarreLix.RDB.Data.MembershipPlus.User MaterializeUser_OperatorID(CallContext cntx, GarreLix.RDB.Data.MembershipPlus.UsersRoleHistory entity)
		{
			try
			{
				return base.Channel.MaterializeUser_OperatorID(cntx, entity.ShallowCopy(false));
			}
			catch (Exception ex)
			{
				HandleError(ex);
				return null;
			}
		}

		public UsersRoleHistorySetConstraintsColl QuerySetConstraints(CallContext cntx, UsersRoleHistorySet set, QueryExpresion qexpr, int max, string nextId)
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
		
		
		public UsersRoleHistory LoadEntityByKey(GarreLix.RDB.Data.MembershipPlus.CallContext cntx, System.Int32 _ID)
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
		
		
		public UsersRoleHistory LoadEntityGraphRecurs(GarreLix.RDB.Data.MembershipPlus.CallContext cntx, System.Int32 _ID, EntitySetType[] excludedSets, EntitySetRelation[] futherDrillSets)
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
		
		
		public List<UsersRoleHistory> LoadEntityByNature(GarreLix.RDB.Data.MembershipPlus.CallContext cntx, System.Int32 _RoleID, System.String _UserID)
		{
			try
			{
				return base.Channel.LoadEntityByNature(cntx, _RoleID, _UserID);
			}
			catch (Exception ex)
			{
				HandleError(ex);
				return null;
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

/*
 * Round-trips one CommunicationType through its service proxy under a context from SignInService:
 * it adds the entity, loads it by the returned ID, queries it by name, deletes it, and confirms
 * both the count query and the key lookup come back empty.
 */
using System.Collections.Generic;
using System.Linq;
using GarreLix.RDB.Data.MembershipPlus;
using Xunit;

namespace Security.Tests
{
	[Collection("data service")]
	public class ProxyTests
	{
		[Fact]
		public void CommunicationTypeProxyStoresLoadsQueriesAndDeletes()
		{
			var cntx = new AspNetMemberServiceProxy().SignInService(new CallContext(), null);
			var proxy = new CommunicationTypeServiceProxy();
			var set = new CommunicationTypeSet();
			var stored = proxy.AddOrUpdateEntities(cntx, set, new[] { new CommunicationType { TypeName = "Fax" } }).ChangedEntities[0].UpdatedItem;
			Assert.Equal("Fax", proxy.LoadEntityByKey(cntx, stored.ID).TypeName);
			// The filter is three tokens: the field name, the operator, and a quoted string
			// literal.
			var byName = new QueryExpresion { FilterTks = new List<QToken> { new QToken { TkName = "TypeName" }, new QToken { TkName = "==" }, new QToken { TkName = "\"Fax\"" } } };
			Assert.Equal(new[] { stored.ID }, proxy.QueryDatabase(cntx, set, byName).Select(t => t.ID));
			proxy.DeleteEntities(cntx, set, new[] { stored });
			Assert.Equal(0, proxy.QueryEntityCount(cntx, set, byName));
			Assert.Null(proxy.LoadEntityByKey(cntx, stored.ID));
		}
	}
}

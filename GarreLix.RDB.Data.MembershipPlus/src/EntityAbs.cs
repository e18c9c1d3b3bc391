/*
 * A node of an entity hierarchy as the service returns it: the entity itself (DataBehind) and the
 * nodes below it (ChildEntities, null at a leaf).
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace System.Ext
{
	[DataContract]
	public class EntityAbs<T> where T : class
	{
		[DataMember]
		public T DataBehind { get; set; }

		[DataMember]
		public List<EntityAbs<T>> ChildEntities { get; set; }
	}
}

/*
 * Packable purchase message with a shop ID, an eStoreType, a receipt string and a long client key.
 */
using GalnevexCommon;

namespace NetworkCommon
{
	public class Pack_Purchase : Packable
	{
		public int shopId;
		public eStoreType storeType;
		public string receipt;
		public long clientKey;
	}
}

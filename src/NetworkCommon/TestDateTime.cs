/*
 * Packable message carrying a single DateTime value in time.
 */
using System;

namespace NetworkCommon
{
	public class TestDateTime : Packable
	{
		public DateTime time;
	}
}

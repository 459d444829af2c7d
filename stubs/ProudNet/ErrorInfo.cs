// Stand-in for Nettention.Proud.ErrorInfo: why a connection failed or ended.
namespace Nettention.Proud
{
	public class ErrorInfo
	{
		public string comment;

		public ErrorInfo(string comment)
		{
			this.comment = comment;
		}

		public override string ToString()
		{
			return comment;
		}
	}
}

// Stand-in for the Facebook SDK for Unity: the results handed to FacebookDelegate callbacks.
using System.Collections.Generic;

namespace Facebook.Unity
{
	public interface IResult
	{
		string Error { get; }
		IDictionary<string, object> ResultDictionary { get; }
		string RawResult { get; }
		bool Cancelled { get; }
	}

	public interface ILoginResult : IResult
	{
	}

	public interface IGraphResult : IResult
	{
	}

	/// <summary>
	/// A success carries the answer as JSON text (RawResult) and as dictionaries and lists
	/// (ResultDictionary); a failure carries only Error.
	/// </summary>
	internal class Result : ILoginResult, IGraphResult
	{
		public string Error { get; private set; }
		public IDictionary<string, object> ResultDictionary { get; private set; }
		public string RawResult { get; private set; }
		public bool Cancelled { get { return false; } }

		public static Result Success(Dictionary<string, object> answer)
		{
			return new Result { ResultDictionary = answer, RawResult = Newtonsoft.Json.JsonConvert.SerializeObject(answer) };
		}

		public static Result Failure(string error)
		{
			return new Result { Error = error };
		}

		public override string ToString()
		{
			return "Facebook result: Error=" + Error + ", Cancelled=" + Cancelled + ", RawResult=" + RawResult;
		}
	}
}

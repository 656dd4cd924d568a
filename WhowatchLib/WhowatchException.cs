using System;
using System.Runtime.Serialization;

namespace WhowatchLib
{
	/// <summary>
	/// Whowatch呼び出しによる例外（他の例外をラップする）
	/// 
	/// 一般の通信エラーは、ネットワークに必要なnew System.Net.WebExceptionがスローされます。
	/// </summary>
	[Serializable]
	public class WhowatchException : Exception
	{
		public WhowatchException() { }

		public WhowatchException(string message) : base(message) { }

		public WhowatchException(string message, Exception innerException) : base(message, innerException) { }

#if !NETSTANDARD
		protected WhowatchException(SerializationInfo info, StreamingContext context) : base(info, context) { }
#endif
	}

	[Serializable]
	public class LiveIdNotFoundException : WhowatchException
	{
		public LiveIdNotFoundException() { }

		public LiveIdNotFoundException(string message) : base(message) { }

		public LiveIdNotFoundException(string message, Exception innerException) : base(message, innerException) { }

#if !NETSTANDARD
		protected LiveIdNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context) { }
#endif
	}

	[Serializable]
	public class InvalidLiveIdException : WhowatchException
	{
		public InvalidLiveIdException() { }

		public InvalidLiveIdException(string message) : base(message) { }

		public InvalidLiveIdException(string message, Exception innerException) : base(message, innerException) { }

#if !NETSTANDARD
		protected InvalidLiveIdException(SerializationInfo info, StreamingContext context) : base(info, context) { }
#endif
	}
}

	/// <summary>
	/// Exception raised for failures during layout, carrying a message and optionally the exception
	/// that caused it.
	/// </summary>
	[System.Serializable]
	internal class LayoutException : System.ApplicationException
	{
        private const string DefaultMessage = "Incorrect layouting process";

        public LayoutException(string messageLocal) : base(messageLocal) { }

        public LayoutException(string messageLocal, System.Exception innerExceptionLocal)
            : base(messageLocal, innerExceptionLocal)
        { }

        /// <summary>
        /// Serialization calls this constructor to rebuild the exception from stored state.
        /// </summary>
        public LayoutException(
            System.Runtime.Serialization.SerializationInfo info, 
            System.Runtime.Serialization.StreamingContext context) : base(info, context)
        { }
	}

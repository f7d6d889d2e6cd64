/// <summary>
/// Pairs a ushort channel id with a Channel, both set only by the constructor and exposed through
/// getters.
/// </summary>
internal struct ChannelState
{
	private ushort channelId;

	private Channel channel;

	internal ChannelState(ushort channelId, Channel channel)
	{
		this.channelId = channelId;
		this.channel = channel;
	}

	internal ushort ChannelId
	{
		get
		{
			return this.channelId;
		}
	}

	internal Channel Channel
	{
		get
		{
			return this.channel;
		}
	}
}

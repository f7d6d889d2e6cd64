/*
 * Holds a part name fixed at construction, plus content type and relationship id strings; null is
 * rejected for all three. It can also produce a shallow memberwise copy.
 */
using System;

internal class PartDescriptor
{
	private readonly string m_partName = "";
	private string m_contentType = "";
	private string m_relationshipId = "";

	/// <summary>
	/// A null partName throws before any field is set; a null contentType or relationshipId throws
	/// through its setter.
	/// </summary>
	public PartDescriptor( string partName, string contentType, string relationshipId )
	{
		if ( partName == null )
		{
			throw new ArgumentNullException( "partName" );
		}
		m_partName = partName;
		ContentType = contentType;
		RelationshipId = relationshipId;
	}

	public string PartName
	{
		get { return m_partName; }
	}

	public string Location
	{
		get { return m_contentType; }
	}

	public string ContentType
	{
		set
		{
			if ( value == null )
			{
				throw new ArgumentNullException( "value" );
			}
			m_contentType = value;
		}
	}

	public string RelationshipId
	{
		get { return m_relationshipId; }
		set
		{
			if ( value == null )
			{
				throw new ArgumentNullException( "value" );
			}
			m_relationshipId = value;
		}
	}

	/// <summary>
	/// Copying the three string references is enough, because strings are immutable.
	/// </summary>
	internal PartDescriptor Clone( )
	{
		return (PartDescriptor)MemberwiseClone( );
	}
}

/*
 * Seventeen Byte-backed codes are numbered explicitly and consecutively from 0x01 to 0x11, so
 * adding or reordering members must keep every number unchanged. A default value of 0 names no
 * code.
 */
using System;

namespace LanvoDex.General.Paper.Dom
{
    internal enum ExceptionCode : Byte
	{
		INDEX_SIZE_ERR					= 0x01,

		DOMSTRING_SIZE_ERR				= 0x02,

		HIERARCHY_REQUEST_ERR			= 0x03,
		
		WRONG_DOCUMENT_ERR				= 0x04,

		INVALID_CHARACTER_ERR			= 0x05,

		NO_DATA_ALLOWED_ERR				= 0x06,

		NO_MODIFICATION_ALLOWED_ERR		= 0x07,

		NOT_FOUND_ERR					= 0x08,

		NOT_SUPPORTED_ERR				= 0x09,

		INUSE_ATTRIBUTE_ERR				= 0x0A,

		INVALID_STATE_ERR				= 0x0B,

		SYNTAX_ERR						= 0x0C,

		INVALID_MODIFICATION_ERR		= 0x0D,

		NAMESPACE_ERR					= 0x0E,

		INVALID_ACCESS_ERR				= 0x0F,

		VALIDATION_ERR					= 0x10,

		/// <summary>
		/// TYPE_MISMATCH_ERR holds the highest value, 0x11 (17).
		/// </summary>
		TYPE_MISMATCH_ERR				= 0x11,
	}
}

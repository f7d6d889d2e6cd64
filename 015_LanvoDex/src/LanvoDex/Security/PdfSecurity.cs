using System;
using LanvoDex.Exceptions;

namespace LanvoDex.Security
{
    /// <summary>
    /// 文档加密和文档权限设置
    /// </summary>
    public class PdfSecurity
    {
        private string userPassword;
        private string ownerPassword;
        private EncryptionHandler encryptor;
        /// <summary>
        /// Gets or sets the owner password. Retur null if no password has been set.
        /// </summary>
        /// <value>The owner password.</value>
        public string OwnerPassword
        {
            get
            {
                return encryptor.OwnerPassword;
            }
            set
            {
                if (PdfNewDocument.ConformanceLevel == PdfConformanceLevel.Pdf_A1B)
                {
                    throw new PdfConformanceException("Error: A PDF/A-1b file cannot be encrypted.");
                }
                encryptor.OwnerPassword = value;
            }
        }

        /// <summary>
        /// Gets or sets the user password. Returns null if no password has been set.
        /// </summary>
        /// <value>The user password.</value>
        public string UserPassword
        {
            get
            {
                return encryptor.UserPassword;
            }
            set
            {
                if (PdfNewDocument.ConformanceLevel == PdfConformanceLevel.Pdf_A1B)
                {
                    throw new PdfConformanceException("Error: A PDF/A-1b file cannot be encrypted.");
                }
                encryptor.UserPassword = value;
            }
        }

        /// <summary>
        /// Gets or sets the PDF permissions flags.
        /// </summary>
        /// <value>The permissions.</value>
        public PdfPermissionsFlags Permissions
        {
            get
            {
                return encryptor.Permissions;
            }
            set
            {
                if (encryptor.GetKeyRebuildPending())
                {
                    bool value1 = encryptor.TryOpenWithPassword(OwnerPassword);
                    if (!value1)
                    {
                        throw new InvalidOperationException("The owner password is empty.");
                    }
                }
                else if (OwnerPassword == string.Empty)
                {
                    throw new InvalidOperationException("The owner password is empty.");
                }

                if (encryptor.Permissions == value)
                    return;

                encryptor.Permissions = value;
            }
        }

        internal EncryptionHandler Encryptor
        {
            get
            {
                return encryptor;
            }

            set
            {
                encryptor = value;
            }
        }

        /// <summary>
        /// Gets or sets the size of the key.
        /// </summary>
        /// <value>The size of the key.</value>
        public PdfEncryptionKeySize KeySize
        {
            get
            {
                return encryptor.KeySize;
            }
            set
            {
                if (encryptor.GetKeyRebuildPending())
                {
                    bool value1 = encryptor.TryOpenWithPassword(OwnerPassword);
                    if (!value1)
                        throw new InvalidOperationException("The owner password is empty.");
                }
                else if (OwnerPassword == string.Empty)
                    throw new InvalidOperationException("The owner password is empty.");

                encryptor.KeySize = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <seealso cref="PdfSecurity"/> is enabled.
        /// </summary>
        internal bool Enabled
        {
            get
            {
                return encryptor.EncryptionEnabled;
            }
            set
            {
                encryptor.EncryptionEnabled = value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the PdfSecurity class.
        /// </summary>
        public PdfSecurity()
        {
            this.userPassword = string.Empty;
            this.ownerPassword = string.Empty;
            encryptor = new EncryptionHandler();
        }

        /// <summary>
        /// Sets the PDF permissions flags.
        /// </summary>
        /// <param name="flags"> The flags of the permissions. You can use tope OR the PDF permissions flags </param>
        /// <returns> Returns the PDF permissions flags after setting up. </returns>
        public PdfPermissionsFlags SetPermissions(PdfPermissionsFlags flags)
        {
            Permissions = Permissions | flags;
            return Permissions; 
        }

        /// <summary>
        /// Reset the PDF permissions flags. 
        /// </summary>
        /// <param name="flags"> The flags of the permissions. You can use tope OR the PDF permissions flags </param>
        /// <returns>Returns the PDF permissions flags after setting up.</returns>
        public PdfPermissionsFlags ResetPermissions(PdfPermissionsFlags flags)
        {
            Permissions = (Permissions & ~flags);

            return Permissions;
        }
    }
}

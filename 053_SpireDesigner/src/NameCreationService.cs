/*
 * Creates and checks component names for a designer container. CreateName appends the first free
 * counter to the type name, and ValidateName throws for any name that IsValidName rejects.
 */
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;

namespace Spire.Designer
{
	internal class NameCreationService : INameCreationService
	{
		public virtual string CreateName(IContainer container, System.Type dataType)
		{
			string baseName = dataType.Name;
			// Counting starts at 1 and stops at the first unused name; for a Button type with
			// Button1 and Button2 taken, the result is Button3.
			int index = 1;
			while (container.Components[baseName + index.ToString()] != null)
			{
				index++;
			}
			return (baseName + index.ToString());
		}

		public virtual void ValidateName(string name)
		{
			if (!this.IsValidName(name))
			{
				throw new System.ArgumentException("Invalid identifier:" + name);
			}
		}

		public virtual bool IsValidName(string name)
		{
			if (name != null)
			{
				if (name.Length == 0)
				{
					return false;
				}
				// A name must start with a letter and contain only letters or digits, so
				// underscores and empty or null names are rejected.
				if (!char.IsLetter(name, 0))
				{
					return false;
				}
				for (int index = 0; index < name.Length; index++)
				{
					if (!char.IsLetterOrDigit(name, index))
					{
						return false;
					}
				}
				return true;
			}
			return false;
		}
	}
}

/*
 * Content element that groups an untyped list of child elements with an enabled flag and a level.
 * ApplyVisitor passes the block to the builder's Visit overload for it.
 */
using System.Collections;

internal class ContentBlock : ContentElement {
	public ArrayList Children {
		get {
			return children;
		}
	}

	public bool Enabled {
		get {
			return enabled;
		}
		set {
			enabled = value;
		}
	}

	public short Level {
		get {
			return level;
		}
		set {
			level = value;
		}
	}

	public void ApplyVisitor(DocumentBuilder builder) {
		builder.Visit(this);
	}

	private ArrayList children = new ArrayList();

	private bool enabled;

	private short level;
}

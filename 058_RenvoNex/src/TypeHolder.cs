/*
 * Holds a System.Type supplied at construction. The field is readonly and has only a getter, so
 * the held type cannot change afterwards.
 */
#region Using Directives
using System;
#endregion

internal class TypeHolder {
    #region Fields (1)

    private readonly Type type;

    #endregion Fields

    #region Constructors (1) 

    public TypeHolder(Type type) {
        this.type = type;
    }

    #endregion Constructors

    #region Properties (1) 

    public Type Type {
        get {
            return type;
        }
    }

    #endregion Properties
}

/*
 * Holds the state spr4200 keeps between calls: the group stack, the clip stack and its saved
 * copies, a fill waiting for its stroke, and two flags read by FillPath and AddTextPath.
 */
using LanvoDex.General.Render.ViewLayer.Entities;
using LanvoDex.ColorSpace;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing.Drawing2D;

partial class spr4200 : spr3343, IDisposable
{

    #region Fields

    System.Collections.Stack m_Stack;

    System.Collections.Stack m_States;

    System.Collections.Stack m_GsStates;

    BarGeometry m_currentGsPath;

    spr3911 m_Graphic;

    /// <summary>
    /// FillPath draws nothing while this is false.
    /// </summary>
    private bool m_ClipPending;

    private bool m_ClipActive;

    #endregion

    public bool ClipPending
    {
        get
        {
            return m_ClipPending;
        }
        set
        {
            m_ClipPending = value;
        }
    }

    public bool ClipActive
    {
        get
        {
            return m_ClipActive;
        }
        set
        {
            m_ClipActive = value;
        }
    }
}

/*
 * Keeps menu commands by CommandID plus a list of designer verbs, and builds a context menu from
 * the verbs on demand. GlobalInvoke looks a command up by ID and runs it. ShowContextMenu rebuilds
 * the menu from the service's own verbs, then appends the primary selection's designer verbs after
 * a separator. Each created MenuItem is mapped back to its verb so OnClick can invoke it. The
 * Verbs property merges the same two sources into a fresh collection without touching the menu.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;

namespace Spire.Designer
{
    internal class DesignerMenuCommandService : IMenuCommandService
    {
        private IDesignerHost host;
        /// <summary>
        /// Maps CommandID to MenuCommand; AddCommand keeps at most one entry per ID.
        /// </summary>
        private Hashtable	  commands;
        /// <summary>
        /// Maps each MenuItem currently in the context menu to the DesignerVerb it invokes;
        /// addVerbs clears and refills it on every showing.
        /// </summary>
        private Hashtable	  itemToCommand;
        private DesignerVerbCollection verbs;
        /// <summary>
        /// One ContextMenu instance, reused and repopulated by each ShowContextMenu call.
        /// </summary>
        private ContextMenu   menu;

        #region IMenuCommandService Members
        DesignerVerbCollection System.ComponentModel.Design.IMenuCommandService.Verbs
        {
            // Builds a new collection on every read, so callers that change the result do not
            // alter the service's own verbs; service verbs come first, then the selected
            // component's designer verbs.
            get
            {
                DesignerVerbCollection ret = new DesignerVerbCollection();
                if(verbs != null && verbs.Count > 0)
                {
                    ret.AddRange(verbs);
                }

                if(host != null)
                {
                    ISelectionService svc = (ISelectionService)host.GetService(typeof(ISelectionService));
                    IComponent comp = (IComponent)svc.PrimarySelection;
                    if(comp != null)
                    {
                        IDesigner desig = host.GetDesigner(comp);
                        if(desig != null && desig.Verbs != null && desig.Verbs.Count > 0)
                        {
                            ret.AddRange(desig.Verbs);
                        }
                    }
                }
                return ret;
            }
        }

        public DesignerMenuCommandService(IDesignerHost host)
        {
            this.host		= host;
            commands		= new Hashtable();
            verbs			= new DesignerVerbCollection();
            itemToCommand	= new Hashtable();
            menu			= new ContextMenu();
        }


        public virtual void AddCommand(MenuCommand command)
        {
            if(command == null)
            {
                throw new ArgumentException("command");
            }

            // A second command with an ID already registered is ignored, so the first registration
            // wins; Hashtable.Add would otherwise throw on the duplicate key.
            if(FindCommand(command.CommandID) != null)
            {
                return;
            }

            commands.Add(command.CommandID, command);
        }

        public virtual void RemoveVerb(DesignerVerb verb)
        {
            if(verb == null)
            {
                throw new ArgumentException("verb");
            }

            verbs.Remove(verb);
            MenuItem foundItem = null;
            // The matching item is only located inside the loop and removed after it, because
            // removing from itemToCommand while enumerating it would invalidate the enumerator.
            foreach(DictionaryEntry de in itemToCommand)
            {
                if(de.Value == verb)
                {
                    foundItem = (MenuItem)de.Key;
                    break;
                }
            }

            if(foundItem != null)
            {
                itemToCommand.Remove(foundItem);
                menu.MenuItems.Remove(foundItem);
            }
        }


        public virtual void RemoveCommand(MenuCommand command)
        {
            if(command == null)
            {
                throw new ArgumentException("command");
            }
			// Hashtable.Remove does nothing when the key is absent, so removing an unregistered
			// command is harmless.
			commands.Remove(command.CommandID);
        }


        public virtual MenuCommand FindCommand(CommandID commandID)
        {
            // The Hashtable indexer yields null for an unknown key, so an unregistered ID returns
            // null rather than throwing.
            return (MenuCommand)commands[commandID];
        }

		
        public virtual bool GlobalInvoke(CommandID commandID)
        {
            MenuCommand command = FindCommand(commandID);
            if(command == null)
            {
                return false;
            }

            // Any exception from the command's handler propagates to the caller; true only means a
            // command was found and invoked.
            command.Invoke();
            return true;
        }


        public virtual void ShowContextMenu(CommandID commandID, int x, int y)
        {
            ISelectionService svc = host.GetService(typeof(ISelectionService)) as ISelectionService;
            IComponent comp = (IComponent)svc.PrimarySelection;
            Control	  designerControl;
            Point	  p;

            // Clears the menu and refills it from the service verbs, so items from an earlier
            // showing do not pile up.
            addVerbs();

            if(comp != null)
            {
                IDesigner desig = host.GetDesigner(comp);
                if(desig != null)
                {
                    DesignerVerbCollection verbs = desig.Verbs;
                    if(verbs.Count != 0)
                    {
                        // The separator is added whenever the designer has verbs, even if no
                        // service verbs went into the menu above it.
                        menu.MenuItems.Add("-");
                    }

                    foreach(DesignerVerb verb in verbs)
                    {
                        // addVerb goes through checkDuplicates, so a designer verb whose text
                        // matches a service verb or an item already in the menu throws here.
                        addVerb(verb);
                    }
                }
            }

            // A selection that is not a Control, or no selection at all, falls back to the root
            // component as the menu's owner.
            if(comp is Control)
            {
                designerControl = (Control)comp;
            }
            else
            {
                designerControl = (Control)host.RootComponent;
            }

            // x and y arrive in screen coordinates; with the control's origin at screen (100, 50)
            // and a request at (130, 70), the menu appears at (30, 20) relative to the control.
            p = designerControl.PointToScreen(new Point(0, 0));
            menu.Show(designerControl, new Point(x - p.X, y - p.Y));
        }

        #endregion

        #region IMenuCommandService add / remove method

        public virtual void AddVerb(DesignerVerb verb)
        {
            if(verb == null)
            {
                throw new ArgumentException("verb");
            }
            verbs.Add(verb);
        }
        #endregion


        #region private method
        private void OnClick(object sender, EventArgs be)
        {
            MenuItem item = (MenuItem)sender;
            if(item == null)
            {
                return;
            }

            // Items with no entry in the map are ignored.
            DesignerVerb verb = (DesignerVerb)itemToCommand[item];
            if(verb == null)
            {
                return;
            }

            // Exceptions thrown by the verb's handler are swallowed, so they never leave the click
            // event.
            try
            {
                verb.Invoke();
            }
            catch
            {
            }
        }


        private void addVerbs()
        {
            menu.MenuItems.Clear();
            itemToCommand.Clear();
            foreach(DesignerVerb verb in verbs)
            {
                // Unsupported verbs get no item at all, while disabled ones still appear but
                // greyed out.
                if(!verb.Supported)
                {
                    continue;
                }

                MenuItem menuItem	= new MenuItem(verb.Text);
                menuItem.Click += new EventHandler(this.OnClick);
                menuItem.Enabled = verb.Enabled;
                menuItem.Checked = verb.Checked;
                menu.MenuItems.Add(menuItem);
                itemToCommand.Add(menuItem, verb);
            }
        }

        private void addVerb(DesignerVerb verb)
        {
            if(verb == null)
            {
                throw new ArgumentException("verb");
            }

            checkDuplicates(verb);
            MenuItem menuItem	= new MenuItem(verb.Text);
            menuItem.Click += new EventHandler(this.OnClick);
            itemToCommand.Add(menuItem, verb);
            menuItem.Enabled = verb.Enabled;
            menuItem.Checked = verb.Checked;
            menu.MenuItems.Add(menuItem);
        }

        /// <summary>
        /// Reverse lookup from verb to menu item by reference equality, scanning the map linearly.
        /// </summary>
        private MenuItem FindVerb(DesignerVerb verb)
        {
            if(itemToCommand != null && itemToCommand.Count > 0)
            {
                foreach(DictionaryEntry de in itemToCommand)
                {
                    if(de.Value == verb)
                    {
                        return (MenuItem)de.Key;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Case-insensitive text match against the service verbs only; items built from designer
        /// verbs are not checked.
        /// </summary>
        private bool FindVerb(string verbText)
        {
            if(verbs != null && verbs.Count > 0)
            {
                foreach(DesignerVerb verb in verbs)
                {
                    if(string.Compare(verb.Text, verbText, true) == 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }


        /// <summary>
        /// Passing true to string.Compare ignores case, so "Edit" and "edit" count as duplicates; a
        /// clash with a service verb or a mapped item throws an Exception with an empty message.
        /// </summary>
        private void checkDuplicates(DesignerVerb verb)
        {
            if(verb == null)
            {
                throw new ArgumentException("verb");
            }

			if((verbs != null) && (verbs.Count > 0))
			{
				foreach(DesignerVerb iterVerb in verbs)								
				{
					if(string.Compare(iterVerb.Text, verb.Text, true) == 0)
					{
						throw new Exception("");
					}
				}
			}

            if((itemToCommand != null) && (itemToCommand.Count > 0))
            {
                foreach(DesignerVerb iterVerb in itemToCommand.Values)
                {
                    if(string.Compare(iterVerb.Text, verb.Text, true) == 0)
                    {
                        throw new Exception("");
                    }
                }
            }
        }

        #endregion
    }
}

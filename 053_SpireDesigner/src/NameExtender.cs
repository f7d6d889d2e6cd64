/*
 * Adds a design-time Name property to every component through IExtenderProvider. GetName reads the
 * name from the component's site. SetName checks the new name with the site's
 * INameCreationService, renames the site inside change notifications so the designer records the
 * edit, and copies the name onto Control instances.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;

namespace Spire.Designer
{
    /// <summary>
    /// 控件名扩展器
    /// </summary>
    [ProvideProperty("Name", typeof(IComponent))]
    public class NameExtender : IExtenderProvider
    {
        /// <summary>
        /// 初始化一个新的实例
        /// </summary>
        public NameExtender()
        {
        }

        /// <summary>
        /// 是否提供组件扩展器
        /// </summary>
        /// <param name="extendee">组件</param>
        /// <returns>是否</returns>
        public bool CanExtend(object extendee)
        {
            return extendee is IComponent;
        }

        #region Name 属性扩展

        /// <summary>
        /// 根据控件获取控件名
        /// </summary>
        /// <param name="component">组件</param>
        /// <returns>组件名</returns>
        [Browsable(true)]
        [Description("The name of the component.")]
        [Category("Design")]
        [DesignOnly(true)]
        [ParenthesizePropertyName(true)]
        public string GetName(IComponent component)
        {
            ISite site = component.Site;
            // A component without a site has no design-time name, so null is returned.
            if (site != null)
                return site.Name;
            return null;
        }
        
        /// <summary>
        /// 设置控件名
        /// </summary>
        /// <param name="component">组件</param>
        /// <param name="name">组件名</param>
        public void SetName(IComponent component, string name)
        {
            ISite site = component.Site;
            if (site == null)
                return;
            INameCreationService _INameCreationService = (INameCreationService)site.GetService(typeof(INameCreationService));
            // An invalid name is ignored silently instead of raising an error.
            if (!_INameCreationService.IsValidName(name))
                return;
            IComponentChangeService _IComponentChangeService = (IComponentChangeService)site.GetService(typeof(IComponentChangeService));
            // Without a change service the rename is skipped entirely.
            if (_IComponentChangeService != null)
            {
                // A property descriptor named SpireName is created on the fly only to describe
                // this change in the notifications.
                PropertyDescriptor member = TypeDescriptor.CreateProperty(component.GetType(), "SpireName", typeof(string), new Attribute[0]);
                // Changing is raised before the site is renamed and Changed after it, with the old
                // and new names, so listeners see the edit as one change.
                _IComponentChangeService.OnComponentChanging(component, member);
                string oldValue = site.Name;
                site.Name = name;
                _IComponentChangeService.OnComponentChanged(component, member, oldValue, name);
                // Keeps the control's own Name in step with the site name.
                if (component is Control)
                {                
                    (component as Control).Name = name;
                }
            }
        }

        #endregion
    }
}

/*
 * Pairs an ElementInfo with an ObjectBuilder, exposed as First and Second, and can link to another
 * context through Next to form a chain.
 */
using LanvoDex;

internal class ObjectContext
				{
					private ElementInfo element;
					private ObjectBuilder builder;
					private ObjectContext next;
					public ObjectContext(ElementInfo element, ObjectBuilder builder)
					{
						this.element = element;
						this.builder = builder;
					}
					public ElementInfo First
					{
						get
						{
							return element;
						}
					}
					public ObjectBuilder Second
					{
						get
						{
							return builder;
						}
					}
					/// <summary>
					/// Settable after construction so chains can be built up.
					/// </summary>
					internal ObjectContext Next
					{
						get
						{
							return next;
						}
						set
						{
							next = value;
						}
					}
				}

using System;

namespace Client.Interfaces
{
    /// <summary>
    /// Names the connection type descriptor whose entries the entry editor shows this page for.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class EditorForTypeDescriptorAttribute : Attribute
    {
        public EditorForTypeDescriptorAttribute(Type typeDescriptor)
        {
            TypeDescriptor = typeDescriptor;
        }

        public Type TypeDescriptor { get; }
    }
}

// Stand-in for ModestTree.TypeExtensions (the reflection helpers shipped with Zenject):
// only AllAttributes<T>, which AchievementsManager uses to find [Achievement] methods.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace ModestTree
{
    public static class TypeExtensions
    {
        /// <summary>
        /// Every attribute of type T (or derived from it) on the member, inherited ones included.
        /// </summary>
        public static IEnumerable<T> AllAttributes<T>(this MemberInfo provider)
            where T : Attribute
        {
            return provider.GetCustomAttributes(typeof(T), true).Cast<T>();
        }
    }
}

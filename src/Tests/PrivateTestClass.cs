using System;
using System.Reflection;

namespace SQLToNeo.Tests
{
    /// <summary>
    /// Präsentiert Methoden mit welchen auf privates 
    /// zugegriffen werden kann
    /// </summary>
    public class PrivateTestClass
    {
        /// <summary>
        /// Liefert den Wert des Feldes name der klasse instance.
        /// Kann auch auf private wie internal Felder zugreifen!
        /// </summary>
        /// <param name="instance">Klasse, deren Feld name gelesen werden soll.</param>
        /// <param name="name">Name des Feldes, das gelesen werden soll!</param>
        /// <returns>Der Wert des Feldes.</returns>
        public static object GetField(object instance, string name)
        {
            // GetType returns the runtime type, so only fields declared on that exact type are
            // found; private fields of a base class are not.
            Type type = instance.GetType();
            // GetField returns null if no instance field has this name, and the next line then
            // throws NullReferenceException.
            FieldInfo field = type.GetField(name,
                BindingFlags.NonPublic |
                BindingFlags.Public |
                BindingFlags.Instance);
            // This returns a value type boxed, or null if the field itself is null.
            return field.GetValue(instance);
        }

        /// <summary>
        /// Ruft die Funktion name der klasse instance auf
        /// mit der parameterliste paramList. Kann auch einbaren
        /// und uebergebenen Funktionen zugreifen, private wie internal!
        /// </summary>
        /// <param name="instance">Klasse, in welcher funktion name aufgerufen werden soll.</param>
        /// <param name="name">Funktionsname der methode die aufgerufen werden soll!</param>
        /// <param name="paramList">Liste mit parameter die uebergeben werden!</param>
        /// <returns>Das Ergebnis des methodenaufrufes.</returns>
        public static object ExecuteMethod(object instance, string name, params object[] paramList)
        {
            // The method overload is chosen from the runtime types of the arguments, so a null
            // argument throws when GetType is called on it.
            Type t = instance.GetType();
            Type[] typeList = new Type[paramList.Length];
            for (int i = 0; i < paramList.Length; i++)
                typeList[i] = paramList[i].GetType();
            // The argument types must match the parameter types exactly, so passing a derived type
            // or trying to match an interface parameter makes this return null.
            MethodInfo m = t.GetMethod(name,
                                    BindingFlags.NonPublic |
                                    BindingFlags.Public |
                                    BindingFlags.Instance,
                                    null, typeList, null);
            // An exception thrown inside the target method reaches the caller wrapped in a
            // TargetInvocationException.
            return m.Invoke(instance, paramList);
        }
    }
}

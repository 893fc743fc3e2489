// The host: does for the game's scripts what the Unity player does. It loads the splash, runs the
// frames for 3 s, and then takes lines from standard input as a button, an animation event or a caller of
// the scripts would make them:
//   Class Method [args]   calls that public method of the live component of that class, else of
//                         its GameObject (e.g. "CreditManager SetActive true"); args are int,
//                         float, bool, an enum's name, x,y for a Vector2, "callback" for a
//                         CallbackDelegate that prints its value, or a string
//   Class member value    where no method fits, sets that public field or property
//                         (e.g. "GameManager _gameWave 2")
//   key Escape            presses the key for one frame
//   mouse X Y             moves the pointer
//   wait S                lets S seconds pass
// After each line one second passes (S for wait) and the screen is printed: each Debug.Log line,
// each active text whose content changed ("object: text"), and each object shown or hidden.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Program
{
    static Dictionary<Text, string> texts = new Dictionary<Text, string>();
    static Dictionary<GameObject, bool> objects = new Dictionary<GameObject, bool>();

    public static void Main()
    {
        Engine.SceneBuilder = level =>
        {
            Console.WriteLine("scene " + level);
            Scenes.Build(level);
        };
        Application.LoadLevel(0);
        Engine.Frame();
        PrintScreen();
        for (int second = 0; second < 3; second++)
        {
            Engine.Run(1f);
            PrintScreen();
        }
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                continue;
            try
            {
                Do(words);
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + (e.InnerException ?? e).Message);
            }
            PrintScreen();
        }
    }

    static void Do(string[] words)
    {
        float seconds = 1f;
        if (words[0] == "key")
            Input.keyDown = Enum.Parse<KeyCode>(words[1]);
        else if (words[0] == "mouse")
            Input.mousePosition = new Vector3(Number(words[1]), Number(words[2]), 0);
        else if (words[0] == "wait")
            seconds = Number(words[1]);
        else if (words.Length > 1)
            Call(words[0], words[1], words.Skip(2).ToArray());
        else
            throw new ArgumentException("a line is: Class Method [args], key K, mouse X Y or wait S");
        Engine.Run(seconds);
    }

    static float Number(string word)
    {
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    static void Call(string className, string methodName, string[] args)
    {
        Type type = typeof(UIManager).Assembly.GetType(className) ?? throw new ArgumentException("no class " + className);
        Component component = (Component)(Object.FindObjectOfType(type) ?? Object.FindObjectOfType(type, true)) ?? throw new ArgumentException("no " + className + " in this scene");
        object[] targets = { component, component.gameObject };
        foreach (object target in targets)
        {
            foreach (MethodInfo method in target.GetType().GetMethods().Where(m => m.Name == methodName))
            {
                ParameterInfo[] parameters = method.GetParameters();
                object[] values = parameters.Select(p => p.DefaultValue).ToArray();
                if (args.Length > parameters.Length || args.Length < parameters.Count(p => !p.IsOptional))
                    continue;
                int converted = 0;
                while (converted < args.Length && Convert(args[converted], parameters[converted].ParameterType, out values[converted]))
                    converted++;
                if (converted < args.Length)
                    continue;
                method.Invoke(target, values);
                return;
            }
        }
        foreach (object target in targets)
        {
            MemberInfo member = target.GetType().GetMember(methodName).FirstOrDefault(m => m is FieldInfo || m is PropertyInfo p && p.CanWrite);
            if (args.Length != 1 || member == null)
                continue;
            Type memberType = member is FieldInfo field ? field.FieldType : ((PropertyInfo)member).PropertyType;
            if (!Convert(args[0], memberType, out object value))
                throw new ArgumentException(args[0] + " is no " + memberType.Name);
            if (member is FieldInfo)
                ((FieldInfo)member).SetValue(target, value);
            else
                ((PropertyInfo)member).SetValue(target, value);
            return;
        }
        throw new ArgumentException("no " + className + "." + methodName + " for those arguments");
    }

    static bool Convert(string word, Type type, out object value)
    {
        value = word;
        string[] xy = word.Split(',');
        if (type == typeof(int) && int.TryParse(word, out int i))
            value = i;
        else if (type == typeof(float) && float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out float f))
            value = f;
        else if (type == typeof(bool) && bool.TryParse(word, out bool b))
            value = b;
        else if (type == typeof(Vector2) && xy.Length == 2)
            value = new Vector2(Number(xy[0]), Number(xy[1]));
        else if (type.IsEnum && Enum.TryParse(type, word, out object e))
            value = e;
        else if (type == typeof(CallbackDelegate) && word == "callback")
            value = (CallbackDelegate)(v => Console.WriteLine("callback: " + v));
        else
            return type == typeof(string);
        return true;
    }

    static void PrintScreen()
    {
        Dictionary<GameObject, bool> nowObjects = Object.FindObjectsOfType<Transform>(true).ToDictionary(t => t.gameObject, t => t.gameObject.activeSelf);
        foreach (KeyValuePair<GameObject, bool> pair in nowObjects)
        {
            if (objects.TryGetValue(pair.Key, out bool was) && was != pair.Value)
                Console.WriteLine((pair.Value ? "shown " : "hidden ") + pair.Key.name);
        }
        objects = nowObjects;

        Dictionary<Text, string> nowTexts = Object.FindObjectsOfType<Text>().ToDictionary(t => t, t => t.text);
        foreach (KeyValuePair<Text, string> pair in nowTexts)
        {
            if (pair.Value != (texts.TryGetValue(pair.Key, out string was) ? was : string.Empty))
                Console.WriteLine(pair.Key.name + ": " + pair.Value);
        }
        texts = nowTexts;
    }
}

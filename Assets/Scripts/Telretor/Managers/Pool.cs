/*
 * Holds every instance of one Node type and reuses those whose isCreated is false. The pool grows
 * by one when all instances are in use, and it never removes any.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Telretor.Entities;

namespace Telretor.Managers
{
    public class Pool
    {
        public readonly Type type;

        private readonly List<Node> elements = new List<Node>();

        public Pool(Type type)
        {
            this.type = type;

            // The first instance supplies the starting count and counts toward it, so a count of 5
            // adds four more and a count of 0 or 1 adds none.
            var element = Add();

            for (int a = 1, b = element.GetPoolStartElementsCount(); a < b; a++)
            {
                Add();
            }
        }

        private Node Add()
        {
            // The type is known only at run time, so the generic Instantiate is closed over it by
            // reflection.
            var element = (Node) typeof(PrefabsManager).GetMethod("Instantiate").MakeGenericMethod(type).Invoke(null, null);

            element.Deactivate();
            elements.Add(element);

            return element;
        }

        public Node Create()
        {
            var element = elements.Find(node => node.isCreated == false) ?? Add();

            element.StopTweens();
            element.Create();

            return element;
        }

        public void Clear()
        {
            // GetActiveElements returns a fresh list, so state changes made during Destroy do not
            // disturb this loop.
            foreach (var element in GetActiveElements())
            {
                element.Destroy();
            }
        }

        public List<Node> GetActiveElements()
        {
            return elements.Where(node => node.isCreated).ToList();
        }
    }
}

/*
 * Node that tags a trampoline with one of three size types: Low, Middle or Hight.
 */
using UnityEngine;
using Telretor.Entities;
using Telretor;
using Telretor.Application;

namespace Telretor.Application.Entities
{
    public class Trampoline : Node
    {
        public Type trampolineType;

        public enum Type
        {
            Low,
            Middle,
            Hight,
        }
    }
}

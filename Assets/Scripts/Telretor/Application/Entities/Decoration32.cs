/*
 * Decoration subclass Decoration32 that declares no members beyond its base.
 */
using UnityEngine;

namespace Telretor.Application.Entities
{
    public class Decoration32 : Decoration
    {

    }
}

/*
 * Decoration subclass Decoration41 that declares no members beyond its base.
 */
using UnityEngine;

namespace Telretor.Application.Entities
{
    public class Decoration41 : Decoration
    {

    }
}

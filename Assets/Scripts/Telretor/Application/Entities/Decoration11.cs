/*
 * Decoration subclass Decoration11 that declares no members beyond its base.
 */
using UnityEngine;

namespace Telretor.Application.Entities
{
    public class Decoration11 : Decoration
    {

    }
}

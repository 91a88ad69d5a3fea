/*
 * Decoration subclass Decoration42 that declares no members beyond its base.
 */
using UnityEngine;

namespace Telretor.Application.Entities
{
    public class Decoration42 : Decoration
    {

    }
}

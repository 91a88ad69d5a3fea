/*
 * Decoration subclass Decoration21 that declares no members beyond its base.
 */
using UnityEngine;

namespace Telretor.Application.Entities
{
    public class Decoration21 : Decoration
    {

    }
}

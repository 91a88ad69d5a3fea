/*
 * Content subclass ContentTutorial2 that declares no members beyond its base.
 */
using UnityEngine;


namespace Telretor.Application.Entities
{
    public class ContentTutorial2 : Content
    {
    }
}

/*
 * Handles an event-style call that carries a sender object and spr9306 arguments.
 */
using System.Security.Policy;

internal interface IObjectHandler
{
    void Handle(object sender, spr9306 args);
}

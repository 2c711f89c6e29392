/*
 * A user with a Guid id, name and email, plus a lowercase-named variant holding sub,
 * preferred_username and name.
 */
using System;

namespace Selnerex.Mobile.Core.Models
{
    public class User
    {
        public Guid UserId { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
    }

    public class SubUserModel
    {
        public Guid sub { get; set; }
        public string preferred_username { get; set; }
        public string name { get; set; }
    }
}

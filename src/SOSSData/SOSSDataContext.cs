using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Linq;
using System.Text.RegularExpressions;

namespace SOSSData
{
    /// <summary>
    /// The car park database. Object tracking is off: one context lives on for each of the
    /// server's threads, so its identity cache would hand back rows changed since they were first read.
    /// </summary>
    public class SOSSDataContext : DataContext
    {
        public SOSSDataContext(string connection)
            : base(connection)
        {
            ObjectTrackingEnabled = false;
        }

        public Table<MUser> MUsers
        {
            get { return GetTable<MUser>(); }
        }

        public Table<MLevel> MLevels
        {
            get { return GetTable<MLevel>(); }
        }

        public Table<Site> Sites
        {
            get { return GetTable<Site>(); }
        }

        public List<Party> GetAgents()
        {
            return GetTable<Party>().OrderBy(a => a.Id).ToList();
        }

        public List<CarType> GetCarTyps()
        {
            return GetTable<CarType>().OrderBy(t => t.Id).ToList();
        }

        public List<Site> GetSites()
        {
            return Sites.OrderBy(s => s.Code).ToList();
        }

        public List<State> GetStates()
        {
            return GetTable<State>().OrderBy(s => s.Code).ToList();
        }

        public List<Car> GetCars()
        {
            return GetTable<Car>().OrderBy(c => c.LicenseNumber).ToList();
        }

        /// <summary>
        /// The user with this name and password, or null. A successful sign-in is recorded with
        /// its session id, client address and time.
        /// </summary>
        public MUser Authenticate(string userName, string password, string sessionId, string ipAddress)
        {
            var user = MUsers.Where(u => u.UserName == userName && u.Password == password).FirstOrDefault();
            if (user != null)
            {
                ExecuteCommand("INSERT INTO UserLogins (UserId, SessionId, IpAddress, LoginTime) VALUES ({0}, {1}, {2}, {3})",
                    user.Id, sessionId, ipAddress, DateTime.Now);
            }
            return user;
        }

        public bool CreateUser(MUser user)
        {
            try
            {
                return ExecuteCommand("INSERT INTO MUsers (Code, UserName, Password, Email, Name, LastName, Level, Display) VALUES ({0}, {1}, {2}, {3}, {4}, {5}, {6}, {7})",
                    user.Code, user.UserName, user.Password, user.Email, user.Name, user.LastName, user.Level, user.Display) == 1;
            }
            catch
            {
                return false;
            }
        }

        public bool IsUserNameDuplicate(string userName)
        {
            return MUsers.Where(u => u.UserName == userName).FirstOrDefault() != null;
        }

        public bool IsValidEmailAddress(string email)
        {
            return email != null && Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
        }

        /// <summary>Select method of ManageUserPage's ObjectDataSource1.</summary>
        public List<MUser> GetUsers()
        {
            return MUsers.OrderBy(u => u.Id).ToList();
        }

        /// <summary>Update method of ManageUserPage's ObjectDataSource1.</summary>
        public void UpdateUser(int Id, string Code, string Name, string LastName, string Email, int Level)
        {
            ExecuteCommand("UPDATE MUsers SET Code = {1}, Name = {2}, LastName = {3}, Email = {4}, Level = {5}, Display = {6} WHERE Id = {0}",
                Id, Code, Name, LastName, Email, Level, string.Format("{0} {1}", Name, LastName));
        }

        /// <summary>Delete method of ManageUserPage's ObjectDataSource1.</summary>
        public void DeleteUser(int Id)
        {
            ExecuteCommand("DELETE FROM UserLogins WHERE UserId = {0}", Id);
            ExecuteCommand("DELETE FROM MUsers WHERE Id = {0}", Id);
        }
    }
}

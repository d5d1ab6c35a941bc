/*
 * Maps the rows of seven car park database tables to plain classes for LINQ to SQL, with one
 * property per column and a single primary key in each. SOSSDataContext reads them through
 * GetTable, and its Get lists order each one by that key. No associations are mapped, so a user's
 * Level is only an int here and is tied to no MLevel row.
 */
using System.Data.Linq.Mapping;

namespace SOSSData
{
    [Table(Name = "MUsers")]
    public class MUser
    {
        [Column(IsPrimaryKey = true)]
        public int Id { get; set; }

        [Column]
        public string Code { get; set; }

        [Column]
        public string UserName { get; set; }

        /// <summary>
        /// Authenticate matches this column exactly against the password typed at sign-in, and
        /// CreateUser stores it as it is given.
        /// </summary>
        [Column]
        public string Password { get; set; }

        [Column]
        public string Email { get; set; }

        [Column]
        public string Name { get; set; }

        [Column]
        public string LastName { get; set; }

        [Column]
        public int Level { get; set; }

        /// <summary>
        /// UpdateUser rewrites it as Name, a space and LastName, so Rita and Reg give "Rita Reg".
        /// </summary>
        [Column]
        public string Display { get; set; }
    }

    [Table(Name = "MLevels")]
    public class MLevel
    {
        [Column(IsPrimaryKey = true)]
        public int Id { get; set; }

        [Column]
        public string Name { get; set; }
    }

    /// <summary>A transport agent whose cars use the car parks.</summary>
    [Table(Name = "Agents")]
    public class Party
    {
        [Column(IsPrimaryKey = true)]
        public int Id { get; set; }

        [Column]
        public string Name { get; set; }
    }

    [Table(Name = "CarTypes")]
    public class CarType
    {
        [Column(IsPrimaryKey = true)]
        public int Id { get; set; }

        [Column]
        public string Name { get; set; }
    }

    /// <summary>A car park, also called a branch.</summary>
    [Table(Name = "Sites")]
    public class Site
    {
        [Column(IsPrimaryKey = true)]
        public string Code { get; set; }

        [Column]
        public string Name { get; set; }
    }

    [Table(Name = "States")]
    public class State
    {
        [Column(IsPrimaryKey = true)]
        public string Code { get; set; }

        [Column]
        public string Name { get; set; }
    }

    [Table(Name = "Cars")]
    public class Car
    {
        [Column(IsPrimaryKey = true)]
        public string LicenseNumber { get; set; }

        [Column]
        public string FullLicense { get; set; }
    }
}

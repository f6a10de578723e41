-- The schema of the security component (PostgreSQL). Safe to apply again.

-- Logins of technicians, end users and system components.
CREATE TABLE IF NOT EXISTS security_login (
    id serial PRIMARY KEY,
    login_name varchar(128) NOT NULL UNIQUE,
    password varchar(128) NOT NULL DEFAULT '',
    domain_login_name varchar(256),
    login_type varchar(16) NOT NULL CHECK (login_type IN ('Technician', 'EndUser', 'System'))
);

-- Roles; a role built in for a policy names the policy.
CREATE TABLE IF NOT EXISTS security_role (
    id serial PRIMARY KEY,
    name varchar(128) NOT NULL,
    description text,
    is_public boolean NOT NULL DEFAULT false,
    policy_name varchar(128) UNIQUE
);

-- The technicians of a role.
CREATE TABLE IF NOT EXISTS security_role_technician (
    role_id integer NOT NULL REFERENCES security_role (id) ON DELETE CASCADE,
    login_id integer NOT NULL REFERENCES security_login (id) ON DELETE CASCADE,
    PRIMARY KEY (role_id, login_id)
);

-- The permissions of a role on securable operations (SecurableOperationPermission).
CREATE TABLE IF NOT EXISTS security_role_operation (
    role_id integer NOT NULL REFERENCES security_role (id) ON DELETE CASCADE,
    application varchar(128) NOT NULL,
    domain varchar(128) NOT NULL,
    name varchar(128) NOT NULL,
    permission integer NOT NULL,
    PRIMARY KEY (role_id, application, domain, name)
);

-- The permissions of a role on securable data (SecurableDataPermission flags).
CREATE TABLE IF NOT EXISTS security_role_data (
    role_id integer NOT NULL REFERENCES security_role (id) ON DELETE CASCADE,
    application varchar(128) NOT NULL,
    field varchar(32) NOT NULL,
    name varchar(128) NOT NULL,
    permission integer NOT NULL,
    PRIMARY KEY (role_id, application, field, name)
);

-- The built-in role of the Administrator policy: Execute on SecuritySecurableOperations.Administrator.
INSERT INTO security_role (name, description, is_public, policy_name)
VALUES ('Administrator', 'Built-in role of the Administrator policy', false, 'Administrator')
ON CONFLICT (policy_name) DO NOTHING;

INSERT INTO security_role_operation (role_id, application, domain, name, permission)
SELECT id, 'Track-It!', 'Global', 'Administration', 1 FROM security_role WHERE policy_name = 'Administrator'
ON CONFLICT DO NOTHING;

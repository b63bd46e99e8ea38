CREATE TABLE IF NOT EXISTS candidateDetails (
    appId serial PRIMARY KEY,
    firstName text NOT NULL DEFAULT '',
    lastName text NOT NULL DEFAULT '',
    email text NOT NULL DEFAULT '',
    location text NOT NULL DEFAULT '',
    skills text NOT NULL DEFAULT '',
    visaStatus text NOT NULL DEFAULT '',
    isHotList boolean NOT NULL DEFAULT false,
    isNew boolean NOT NULL DEFAULT false,
    isActive boolean NOT NULL DEFAULT true,
    isCvUploaded boolean NOT NULL DEFAULT false,
    cvUploadedFilename text NOT NULL DEFAULT '',
    visaFilename text NOT NULL DEFAULT '',
    modifiedDate timestamp NOT NULL DEFAULT now(),
    modifiedBy int
);
